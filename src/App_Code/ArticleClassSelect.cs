/*
 * Renders a select box of the article classes for the request's ChannelID, in YX_OrderID order,
 * and indents each class by its depth.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;

namespace DrabeTra
{
    /// <summary>
    /// 分类选择框：以表单字段 classroot 提交所选分类，0 为不选
    /// </summary>
    public class ArticleClassSelect : Control
    {
        public int SelectID;

        protected override void Render(HtmlTextWriter writer)
        {
            // A missing ChannelID converts to 0, while a non-numeric one throws.
            string sql = "select YX_ID,YX_ClassName,YX_DePath from YX_Article_CMSClass where YX_ChannelClass=" + Convert.ToInt32(HttpContext.Current.Request["ChannelID"]) + " order by YX_OrderID";
            DataSet ds = new SolsaLio_DB().Db_ds(sql, "classroot");
            writer.Write("<select name=\"classroot\" id=\"classroot\"><option value=\"0\">请选择分类</option>");
            foreach (DataRow dr in ds.Tables["classroot"].Rows)
            {
                int depth = Convert.ToInt32(dr["YX_DePath"]);
                // Depth 2 gives two full-width spaces and then ├ before the name; the option whose
                // ID equals SelectID is marked selected.
                writer.Write("<option value=\"" + dr["YX_ID"] + "\"" + (Convert.ToInt32(dr["YX_ID"]) == SelectID ? " selected" : "") + ">"
                    + (depth > 0 ? new string('　', depth) + "├" : "") + dr["YX_ClassName"] + "</option>");
            }
            writer.Write("</select>");
        }
    }
}
