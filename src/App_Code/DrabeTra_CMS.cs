/*
 * Replaces template tags in page HTML with database values and writes the result to a file. Each
 * tag method passes ReplaceTags a query whose rows pair a tag text with its replacement.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;

namespace DrabeTra
{
    /// <summary>
    /// 静态页面生成：网站地址、模板标签、写文件
    /// </summary>
    public class DrabeTra_CMS
    {
        //网站地址，如 http://127.0.0.1:8080/
        public string Hope_SitUrl = ConfigurationManager.AppSettings["SitUrl"];

        //管理员定义的标签
        public string GetUserTag(string html)
        {
            return ReplaceTags(html, "select YX_LabelName,YX_LabelContent from YX_Label where YX_LabelType=0");
        }
        //网站的标签：名称、地址
        public string ReplaceHtmlTag(string html)
        {
            // The query selects the tag text as a literal, so every YX_WebInfo row tries
            // {$Hope_SiteName$}, but only the first row finds any to replace.
            return ReplaceTags(html.Replace("{$Hope_SiteUrl$}", Hope_SitUrl), "select '{$Hope_SiteName$}',YX_SiteName from YX_WebInfo");
        }
        //静态标签
        public string GetStaticTag(string html)
        {
            return ReplaceTags(html, "select YX_LabelName,YX_LabelContent from YX_Label where YX_LabelType=1");
        }
        private string ReplaceTags(string html, string sql)
        {
            foreach (DataRow dr in new SolsaLio_DB().Db_ds(sql, "tag").Tables["tag"].Rows)
            {
                // Rows are applied in order, so a later tag can also replace text that an earlier
                // one inserted.
                html = html.Replace(dr[0].ToString(), dr[1].ToString());
            }
            return html;
        }
        public void SetHtml(StringBuilder html, string path)
        {
            File.WriteAllText(path, html.ToString(), Encoding.UTF8);
        }
    }
}
