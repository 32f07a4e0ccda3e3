/*
 * Loads one article, picked by the YX_MID query value, into the edit form, and on save writes the
 * form back and rebuilds that article's static HTML page. Page_Load fills the controls only on the
 * first request, so the values posted to Button1_Click are not overwritten. Button1_Click deletes
 * the old static file, updates the record, then calls genhtmlpage. genhtmlpage builds a query for
 * this channel and article and hands it to SetHtml. SetHtml merges the row into the channel's
 * article template, adds links to the neighbouring approved articles of the same class, and writes
 * the page to the Html folder under the application root.
 */
using System;
using System.Data;
using System.Drawing.Imaging;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DrabeTra;
using System.Data.SqlClient;
using RALTAFEN.Pages;

public partial class Admin_channel_YX_EditNews : System.Web.UI.Page
{    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both back links carry ChannelID as an integer, and a missing ChannelID converts to 0.
        HyperLink1.NavigateUrl = "YX_News.aspx?YX_FS=Admin&ChannelID=" + Convert.ToInt32(Request["ChannelID"]) + "";
        HyperLink2.NavigateUrl = "YX_News.aspx?ChannelID=" + Convert.ToInt32(Request["ChannelID"]) + "";
        string ID = Request.QueryString["YX_MID"];
        string filterWord = DrabeTra.DrabeTra_fc.Check_num(ID);//非法数字返回空字符串则说明参数为非数值
        DrabeTra.DrabeTra_cmsArticle cms = new DrabeTra.DrabeTra_cmsArticle();
        // The article is loaded on every request, postbacks included, but its values are copied
        // into the form only below; a missing YX_MID converts to 0 and a non-numeric one throws.
        cms.retNews(Convert.ToInt32(ID));
        // Filling only on the first request keeps the edited control values intact when the save
        // postback runs. Each stored flag of 1 checks its box, and any other value clears it.
        if(!IsPostBack)
        {
            FreeTextBox1.Text = cms.YXContent1;
            news.SelectID = cms.YXnewsclass;
            CH2.Text = cms.YXnewstitle;
            if (cms.YXStat1 == 1)
            {
                this.CH14.Checked = true;
            }
            else
            {
                this.CH14.Checked = false;
            }
            if (cms.YXStat2 == 1)
            {
                this.CH16.Checked = true;
            }
            else
            {
                this.CH16.Checked = false;
            }
            if (cms.YXStat3 == 1)
            {
                this.CH15.Checked = true;
            }
            else
            {
                this.CH15.Checked = false;
            }
            if (cms.YXShowPic == 1)
            {
                this.Checkbox2.Checked = true;
            }
            else
            {
                this.Checkbox2.Checked = false;
            }
            imgUrl.Value = cms.YXPicUrl;
            if (cms.YXNewsSH == 1)
            {
                CheckBox1.Checked = true;
            }
            else
            {
                CheckBox1.Checked = false;
            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string ID = Request.QueryString["YX_MID"];
        int inshow = 0;
        int CH14k = 0;
        int CH15k = 0;
        int CH16k = 0;
        int n;
        // Each checkbox becomes a 0/1 flag, the same encoding Page_Load reads back: CH14 goes to
        // YXStat1, CH16 to YXStat2, CH15 to YXStat3, Checkbox2 to YXShowPic and CheckBox1 to
        // YXNewsSH.
        if (CH14.Checked)//推荐首页
        {
            CH14k = 1;
        }
        if (CH16.Checked)//验证
        {
            CH16k = 1;
        }
        if (CH15.Checked)//热门
        {
            CH15k = 1;
        }
        if (Checkbox2.Checked)
        {
            inshow = 1;
        }
        else
        {
            inshow = 0;
        }        
        if (CheckBox1.Checked)
        {
            n = 1;//已审核
        }
        else
        {
            n = 0;
        }
        // The old static file is removed before the update because the generated file name is
        // built from YX_Addtime, which is set to the current time below. The rebuilt page can
        // therefore get a new name, and the old file would otherwise stay on disk.
        ArticleCMS cmsPage = new ArticleCMS();
        //如果修改新闻,原始静态页面删除
        cmsPage.DelHtmlFile(cmsPage.GetHtmlFileName(Request.QueryString["YX_MID"]));
        DrabeTra_cmsArticle cms = new DrabeTra_cmsArticle();
        cms.YXnewstitle = this.CH2.Text;
        // The class comes from the raw posted classroot field rather than a server control, so
        // short.Parse throws if that field is missing or not a number.
        cms.YXnewsclass = short.Parse(Request.Form["classroot"]);
        cms.YXNewsSH = n;
        cms.YXPicUrl = imgUrl.Value;
        cms.YXShowPic = inshow;
        cms.YXStat1 = CH14k;
        cms.YXStat2 = CH16k;
        cms.YXStat3 = CH15k;
        cms.YXContent1 = FreeTextBox1.Text;
        cms.YXChannelID = Convert.ToInt32(Request["ChannelID"]);
        cms.YXAddtime = DateTime.Now;
        // The update must run before genhtmlpage, because the page is built from the record as
        // read back from the database.
        cms.updatenews(Convert.ToInt32(ID));       
        genhtmlpage();        
        DrabeTra.DrabeTra_fc.Show_Msg("操作成功！", "YX_News.aspx?YX_FS=Admin&ChannelID=" + Request["ChannelID"]);
    }
    protected void genhtmlpage()
    {
        string sql = "";
        // The join with the class table supplies the class name. Filtering on both ChannelID and
        // YX_MID limits the result to this article in this channel, and both values go through
        // Convert.ToInt32 before being placed in the text.
        sql = "Select c.YX_ID,c.YX_NewsTitle,c.YX_Content,c.YX_Addtime,c.YX_ViewNum," +
                    "a.yx_classname,c.YX_newsClass from YX_CmsArticle as c inner join " +
                    "YX_Article_CMSClass as a on c.yx_newsclass=a.yx_id where c.YX_ChannelID=" + Convert.ToInt32(Request["ChannelID"]) + " and c.yx_id=" + Convert.ToInt32(Request["YX_MID"]) + "";
        SetHtml(sql);
    }
    private void SetHtml(string sql)
    {
        string hNews_title = "";
        string hNews_content = "";
        string hNews_addtime = "";
        string newsid = "";
        int readnums = 0;
        YX_sql Sql = new YX_sql();
        ArticleCMS cmsPage = new ArticleCMS();
        DrabeTra.DrabeTra_CMS config = new DrabeTra.DrabeTra_CMS();
        // If the connection is closed, SqlDataAdapter.Fill opens it and closes it again itself.
        SqlDataAdapter da = new SqlDataAdapter(sql, Sql.con);
        DataSet ds = new DataSet();
        da.Fill(ds, "SetMod");
        DataTable dt = ds.Tables["SetMod"];
        string sqlNextPrev = "";
        string prenext = "";
        int NewClassId = 0;
        try
        {
            // Normally the query yields one row, and each row found produces its own page file.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                hNews_title = dr["YX_NewsTitle"].ToString();
                hNews_content = dr["YX_Content"].ToString();
                hNews_addtime = dr["YX_Addtime"].ToString();
                readnums = Convert.ToInt32(dr["YX_ViewNum"]);
                newsid = dr["YX_ID"].ToString();
                NewClassId = Convert.ToInt32(dr["YX_newsClass"]);//文章类别

                //获取模板内容
                string htmlTemplate = "";
                StringBuilder hp = new StringBuilder();
                // The article-content template for this channel and the current template ID passes
                // through the page object's GetUserTag, ReplaceHtmlTag and GetStaticTag before the
                // article placeholders are filled.
                htmlTemplate = cmsPage.GetArticleMob("ArticleContent", Convert.ToInt32(Request["ChannelID"]), cmsPage.TemplateID());

                htmlTemplate = cmsPage.GetUserTag(htmlTemplate);
                htmlTemplate = cmsPage.ReplaceHtmlTag(htmlTemplate);
                htmlTemplate = cmsPage.GetStaticTag(htmlTemplate);

                //处理"{$News_newtitle$}"
                string sqlNew = "select yx_classname,yx_channelclass from YX_Article_CMSClass where  yx_id=" + NewClassId + "";
                // Two lookups build the class link: the class row gives its name and channel id,
                // then the channel row gives the folder for the link. If the class is not found,
                // the placeholder gets an empty string; if only the channel is missing, it gets
                // the plain class name.
                SqlDataReader drNew = Sql.Re_dr(sqlNew);
                string NewClass = "";
                string channelclass = "";
                if (drNew.Read())
                {
                    channelclass = drNew["yx_channelclass"].ToString();
                    NewClass = drNew["yx_classname"].ToString();
                }
                drNew.Close();
                sqlNew = "select yx_channeldir from YX_Channel where yx_id='" + channelclass + "'";
                drNew = Sql.Re_dr(sqlNew);
                if (drNew.Read())
                {
                    NewClass = "<a href=../" + drNew["yx_channeldir"].ToString() + "/ArticleList.aspx?Flag=1&ClassId=" + NewClassId+" target=_blank>" + NewClass + "</a>";
                }
                drNew.Close();

                htmlTemplate = htmlTemplate.Replace("{$News_title$}", hNews_title);
                htmlTemplate = htmlTemplate.Replace("{$News_Addtime$}", hNews_addtime);
                htmlTemplate = htmlTemplate.Replace("{$News_ReadNums$}", readnums.ToString());
                htmlTemplate = htmlTemplate.Replace("{$News_Content$}", hNews_content);
                htmlTemplate = htmlTemplate.Replace("{$News_ID$}", newsid);
                htmlTemplate = htmlTemplate.Replace("{$News_newtitle$}", NewClass);
                // The same three replacers run a second time, through the config object, after the
                // article values are in, so tags inside the title or content are replaced as well.
                htmlTemplate = config.GetUserTag(htmlTemplate);
                htmlTemplate = config.ReplaceHtmlTag(htmlTemplate);
                htmlTemplate = config.GetStaticTag(htmlTemplate);

                //判断是不是上一条
                sqlNextPrev = "select top 1 c.YX_ID,c.YX_NewsTitle,c.YX_Addtime,a.yx_classname,c.YX_newsClass from " +
                    " YX_CmsArticle as c inner join YX_Article_CMSClass as a on c.yx_newsclass=a.yx_id where c.YX_NewsSH=1 and c.YX_ID<" + Convert.ToInt32(newsid) + " and c.YX_newsClass=" + NewClassId + " order by c.YX_ID desc";

                // The previous link points to the approved article (YX_NewsSH=1) of the same class
                // with the largest smaller ID, and the next link below uses the smallest larger
                // ID. drNew[1] is YX_NewsTitle, passed to newstr with 18 before the ellipsis is
                // added.
                drNew = Sql.Re_dr(sqlNextPrev);
                if (drNew.Read())
                {
                    // The link target repeats the naming used for pageLoc. It is the neighbour's
                    // YX_Addtime as two-digit seconds, minutes, 12-hour hour, day and month with
                    // the dashes removed, followed by its YX_ID and .htm. For example, seconds 07,
                    // minutes 45 and hour 03 give the prefix 074503 before the day and month
                    // digits.
                    prenext = "上一条：<a href=" + config.Hope_SitUrl + "Html\\" + Convert.ToDateTime(drNew["YX_Addtime"]).ToString("ss-mm-hh-dd-MM").Replace("-", "")
                        + drNew["YX_ID"] + ".htm>" + DrabeTra_fc.newstr(drNew[1].ToString(), 18) + "...</a>";
                }
                else
                {
                    prenext = "上一条没有了。";
                }
                htmlTemplate = htmlTemplate.Replace("{$Show_PrvTitle$}", prenext);
                // Each reader is closed before the next Re_dr call reuses drNew.
                drNew.Close();

                //判断是不是下一条
                sqlNextPrev = "select top 1 c.YX_ID,c.YX_NewsTitle,c.YX_Addtime,c.YX_newsClass,a.yx_classname from " +
                    " YX_CmsArticle as c inner join YX_Article_CMSClass as a on c.yx_newsclass=a.yx_id where c.YX_NewsSH=1 and c.YX_ID>" + Convert.ToInt32(newsid) + " and c.YX_newsClass=" + NewClassId + " order by c.YX_ID asc";

                drNew = Sql.Re_dr(sqlNextPrev);
                if (drNew.Read())
                {
                    prenext = "下一条：<a href=" + config.Hope_SitUrl + "Html\\" + Convert.ToDateTime(drNew["YX_Addtime"]).ToString("ss-mm-hh-dd-MM").Replace("-", "")
                        + drNew["YX_ID"] + ".htm>" + DrabeTra_fc.newstr(drNew[1].ToString(), 18) + "...</a>";
                }
                else
                {
                    prenext = "下一条没有了。";
                }
                htmlTemplate = htmlTemplate.Replace("{$Show_NextTitle$}", prenext);
                drNew.Close();
                drNew.Dispose();
                //生成页面
                hp.Append(htmlTemplate);
                // {$Hope_Skin$} is replaced last, on the builder, with the site skin name.
                hp.Replace("{$Hope_Skin$}", cmsPage.SitSkinName());
                // The file goes under the application root with the same time-based name, so a
                // rebuild after YX_Addtime changes writes a new file.
                string pageLoc = Server.MapPath("~") + "/Html\\" + Convert.ToDateTime(dr["YX_Addtime"]).ToString("ss-mm-hh-dd-MM").Replace("-", "") + dr["YX_ID"] + ".htm";
                config.SetHtml(hp, pageLoc);
            }
        }
        catch (Exception)
        {
            // Any failure inside the loop, whether from the template, the database or the file
            // write, ends in this one generic message, and the finally block still closes the
            // connection.
            DrabeTra.DrabeTra_fc.Show_Msg("生成静态页面失败！");
        }
        finally
        {
            Sql.Close();
        }
    }
}
