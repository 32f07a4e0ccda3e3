/*
 * Reads template content, the site's template ID and skin name from the database, and builds or
 * deletes article static page files, using the tag methods inherited from DrabeTra_CMS.
 */
using System;
using System.IO;
using System.Web;
using DrabeTra;

namespace RALTAFEN.Pages
{
    /// <summary>
    /// 文章静态页面：模板、文件名；标签方法与 DrabeTra_CMS 相同
    /// </summary>
    public class ArticleCMS : DrabeTra_CMS
    {
        public string GetArticleMob(string name, int ChannelID, int TemplateID)
        {
            // Returns the first column of the first matching template row; with no match, Rows[0]
            // throws.
            return new SolsaLio_DB().Db_ds("select YX_Content from YX_Template where YX_TemplateName='" + name + "' and YX_ChannelID=" + ChannelID
                + " and YX_TemplateID=" + TemplateID, "mob").Tables["mob"].Rows[0][0].ToString();
        }
        public int TemplateID()
        {
            return SolsaLio_DB.Retint("select YX_TemplateID from YX_WebInfo");
        }
        public string SitSkinName()
        {
            return new SolsaLio_DB().Db_ds("select YX_SkinName from YX_WebInfo", "skin").Tables["skin"].Rows[0][0].ToString();
        }
        //文章静态页面的文件名：添加时间加编号
        public string GetHtmlFileName(string YX_ID)
        {
            DrabeTra_cmsArticle cms = new DrabeTra_cmsArticle();
            cms.retNews(Convert.ToInt32(YX_ID));
            // The path is the site root's Html folder, then ten digits of the add time (seconds,
            // minutes, 12-hour hour, day, month), then the ID and .htm, so ID 12 ends in 12.htm.
            return HttpContext.Current.Server.MapPath("~") + "/Html\\" + cms.YXAddtime.ToString("ss-mm-hh-dd-MM").Replace("-", "") + YX_ID + ".htm";
        }
        public void DelHtmlFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
