/*
 * An admin page for one channel's articles. It lists them in a paged grid with review filters,
 * searches them, adds new articles, deletes them singly or in batches, and changes status flags in
 * bulk. Page_Load picks a mode from the YX_FS query value: Admin shows the list through bind and
 * datalistbind, Del removes one article, and anything else shows the add form. Adding an article
 * calls genhtmlpage, which has SetHtml write a static .htm file for every not-yet-rendered article
 * in the channel. SetHtml, the Del path and Ret_url all build file names the same way, from the
 * add time and the ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DrabeTra;

public partial class Admin_channel_YX_News : System.Web.UI.Page
{

    /// <summary>
    /// Shared database wrapper used by Page_Load, bind, Ret_name and the flag-8 branch of
    /// Button2_Click. It is opened and closed several times within one request.
    /// </summary>
    private DrabeTra.YX_sql  Exc_sql=new DrabeTra.YX_sql(); 


    /// <summary>
    /// Raw YX_fla query value, which is null when the key is absent. It is copied into every paging
    /// link so the review filter survives page changes.
    /// </summary>
    private string YX_flag=System.Web.HttpContext.Current.Request.QueryString["YX_fla"];
    /// <summary>
    /// Reads classroot from the combined request collections. Convert.ToInt16 turns a missing value
    /// into 0, but a non-numeric value or one over 32767 throws while the page is being
    /// constructed.
    /// </summary>
    private int classid =Convert.ToInt16(System.Web.HttpContext.Current.Request["classroot"]);
    public int num;


    /// <summary>
    /// Filter code passed to bind: 0 lists all articles, 1 lists those with YX_NewsSH=0, and 2
    /// lists those with YX_NewsSH=1.
    /// </summary>
    private int fla;
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Both links are rebuilt on every request, postbacks included. Convert.ToInt32 forces
        // ChannelID to a number and gives 0 when it is missing.
        HyperLink1.NavigateUrl ="YX_News.aspx?YX_FS=Admin&ChannelID="+Convert.ToInt32(Request["ChannelID"])+"";
        HyperLink2.NavigateUrl="YX_News.aspx?ChannelID="+Convert.ToInt32(Request["ChannelID"])+"";
        if (!IsPostBack)
        {
            // Keeps the channel id across postbacks so Button1_Click can read it after the form is
            // posted.
            HiddenField1.Value=Request["ChannelID"];

            // Opened before the mode branch. The Admin path leaves it to the finally block in
            // bind, the Del path opens it again, and the add-form path closes it straight away.
            Exc_sql.Open();
            if (Request.QueryString["YX_FS"]=="Admin")
            {
                Panel1.Visible=false;
                Panel2.Visible=true;
                // When YX_fla is absent, YX_flag is null rather than "", so the else branch runs.
                // Convert.ToInt16(null) also yields 0, so the result is the same.
                if (YX_flag=="")
                {
                    fla=0;
                }
                else
                {
                    fla=Convert.ToInt16(YX_flag);
                }
                bind(fla);
            }
            else if (Request.QueryString["YX_FS"]=="Del")
            {
                // The static page is removed through ArticleCMS before the database row is
                // deleted.
                int mid=Convert.ToInt32( Request.QueryString["YX_MID"]);
                RALTAFEN.Pages.ArticleCMS art=new RALTAFEN.Pages.ArticleCMS();
                art.DelHtmlFile(art.GetHtmlFileName(mid.ToString()));

                Exc_sql.Open();
                string sql="delete from YX_CmsArticle where YX_ID="+mid;
                Exc_sql.YX_ExecSql(sql);
                Exc_sql.Close();
                // The one-argument Response.Redirect ends the request, so nothing after it in
                // Page_Load runs.
                Response.Redirect("YX_News.aspx?YX_FS=Admin&ChannelID="+Request["ChannelID"]);
            }
            else
            {
                Exc_sql.Close();
                // Add-form mode. The review box starts ticked, so a new article is saved with
                // YX_SH=1 unless the box is cleared.
                CheckBox1.Checked=true;
                Panel2.Visible=false;
                Panel1.Visible=true;
            }
        }
    }
    protected void Button1_Click(object sender, System.EventArgs e)
    {
        // A missing or zero classroot shows an alert and goes back. Response.End stops the
        // request, so Check_Class is never reached with 0.
        int YX_YXclass=Convert.ToInt16(Request.Form["classroot"]);
        if (YX_YXclass==0)
        {
            Response.Write("<script>alert('请重新选择分类！');history.back()</script>");
            Response.End();
            
        }
        // Check_Class only allows classes whose YX_Child is 0; any other class shows the second
        // alert.
        if(Check_Class(YX_YXclass))
        {
            // Every new article starts with the view count stored in YX_WebInfo.YX_ArticleNum.
            string  sql="Select YX_ArticleNum from YX_WebInfo";
            int ViewNm=Convert.ToInt16(DrabeTra.SolsaLio_DB.Retint(sql));
            int ShowPic=0;
            int YX_SH=0;
            int stat1=0;
            int stat2=0;
            int stat3=0;
            // The checkbox-to-flag mapping is not in name order: CH14 sets stat1, CH16 sets stat2
            // and CH15 sets stat3, which go to YX_Stat1, YX_Stat2 and YX_Stat3.
            if(CH14.Checked)
            {
                stat1=1;
            }
            if(CH16.Checked)
            {
                stat2=1;
            }
            if(CH15.Checked)
            {
                stat3=1;
            }
            if (Checkbox2.Checked)
            {
                ShowPic =1;
            }
            else
            {
                ShowPic =0;
            }
            if (CheckBox1.Checked)
            {
                YX_SH =1;
            }
            else
            {
                YX_SH =0;
            }
            DrabeTra.DrabeTra_cmsArticle cmsArticle=new DrabeTra.DrabeTra_cmsArticle();
            cmsArticle.YXnewstitle=CH2.Text;
            // classroot is parsed again with short.Parse; it was already checked above to be
            // nonzero and a leaf class.
            cmsArticle.YXnewsclass=short.Parse(Request.Form["classroot"]);
            cmsArticle.YXNewsSH=YX_SH;
            cmsArticle.YXPicUrl=imgUrl.Value;
            cmsArticle.YXShowPic=ShowPic;
            cmsArticle.YXStat1=stat1;
            cmsArticle.YXStat2=stat2;
            cmsArticle.YXStat3=stat3;
            cmsArticle.YXViewNum=ViewNm;
            cmsArticle.YXContent1=FreeTextBox1.Text;
            cmsArticle.YXAddtime=DateTime.Now;
            // The channel comes from the hidden field set on first load, not from the current
            // query string.
            cmsArticle.YXChannelID=Convert.ToInt16(HiddenField1.Value);
            cmsArticle.AddNews();
            // Renders every article of the channel whose default_html is 0, not only the one just
            // added.
            genhtmlpage();
            DrabeTra.DrabeTra_fc.Show_Msg("添加成功！","YX_News.aspx?ChannelID="+HiddenField1.Value);
        }
        else
        {
            Response.Write("<script>alert('不能在该根分类，它不是最底层的分类！请重新选择！');history.back()</script>");
            Response.End();
        }
        
    }
    protected void genhtmlpage()
    {
        string mysql="";
        // The inner join leaves out any article whose class row is missing from
        // YX_Article_CMSClass.
        mysql="Select c.YX_ID,c.YX_NewsTitle,c.YX_Content,c.YX_Addtime,c.YX_ViewNum,a.yx_classname,c.YX_newsClass from YX_CmsArticle as c inner join YX_Article_CMSClass as a on c.yx_newsclass=a.yx_id where c.YX_ChannelID="+Convert.ToInt32(Request["ChannelID"])+" and c.default_html=0";
        SetHtml(mysql);
        // The flag is set after SetHtml has written the files, so the next call only picks up
        // articles still marked 0.
        mysql="update YX_CMSArticle set default_html=1 where YX_ChannelID="+Convert.ToInt32(Request["ChannelID"])+" and default_html=0";
        DrabeTra.YX_sql exc_sql=new DrabeTra.YX_sql();
        exc_sql.YX_ExecSql(mysql);
    }
    /// <summary>
    /// For each row it loads and prepares the channel's article template, fills in the article
    /// tokens and a class link, adds previous and next links, and writes the file.
    /// </summary>
    private void SetHtml(string sql)
    {
        string title="";
        string content="";
        string addtime="";
        int viewnum=0;
        string newsid="";
        int newsclass=0;
        DrabeTra.YX_sql exc_sql=new DrabeTra.YX_sql(); 
        RALTAFEN.Pages.ArticleCMS cmsPage=new RALTAFEN.Pages.ArticleCMS();
        DrabeTra.DrabeTra_CMS config=new DrabeTra.DrabeTra_CMS();
        // Fill opens and closes the adapter's connection itself when that connection is closed.
        SqlDataAdapter da=new SqlDataAdapter(sql,exc_sql.con);
        DataSet ds=new DataSet();
        da.Fill(ds,"SetMod");		
        DataTable dt = ds.Tables["SetMod"];	


        string mysql="";
        string prenext="";
        int i=0;
        for (i=0;i<dt.Rows.Count;i++)
        {
        
            DataRow dr = dt.Rows[i];
            title=dr["YX_NewsTitle"].ToString();
            content=dr["YX_Content"].ToString();
            addtime=dr["YX_Addtime"].ToString();
            viewnum=Convert.ToInt32(dr["YX_ViewNum"]);
            newsid=dr["YX_ID"].ToString();
            newsclass=Convert.ToInt32(dr["YX_newsClass"]);
            string htmlTemplate="";
            System.Text.StringBuilder s=new System.Text.StringBuilder();
            // The template is fetched and preprocessed again on each pass, with the same arguments
            // every time.
            htmlTemplate=cmsPage.GetArticleMob("ArticleContent", Convert.ToInt32(Request["ChannelID"]), cmsPage.TemplateID());
            htmlTemplate=cmsPage.GetUserTag(htmlTemplate);
            htmlTemplate=cmsPage.ReplaceHtmlTag(htmlTemplate);   
            htmlTemplate=cmsPage.GetStaticTag(htmlTemplate);

            // Two lookups build the class link: the class's name and channel id, then that
            // channel's directory. If the class row is missing, classname stays empty and the
            // directory query finds nothing.
            mysql="select yx_classname,yx_channelclass from YX_Article_CMSClass where  yx_id="+newsclass+"";
            SqlDataReader dr1 =exc_sql.Re_dr(mysql);
                            
            string  classname="";
            string channelclass="";
            if(dr1.Read())
            {
                channelclass=dr1["yx_channelclass"].ToString();
                classname=dr1["yx_classname"].ToString();
            }
            dr1.Close();

            mysql="select yx_channeldir from YX_Channel where yx_id='"+channelclass+"'";
            dr1 =exc_sql.Re_dr(mysql);
            if(dr1.Read())
            {
                // Links to ArticleList.aspx in the channel's directory, with Flag=1 and the class
                // id.
                classname="<a href=../"+ dr1["yx_channeldir"].ToString()+  "/ArticleList.aspx?Flag=1&ClassId="+newsclass+" target=_blank>" +   classname+"</a>";
            }
            dr1.Close();
            // The tokens are replaced literally, and {$News_newtitle$} receives the class link
            // rather than the title.
            htmlTemplate=htmlTemplate.Replace("{$News_title$}",title);
            htmlTemplate=htmlTemplate.Replace("{$News_Addtime$}",addtime);
            htmlTemplate=htmlTemplate.Replace("{$News_ReadNums$}",viewnum.ToString());
            htmlTemplate=htmlTemplate.Replace("{$News_Content$}",content);
            htmlTemplate=htmlTemplate.Replace("{$News_ID$}",newsid);
            htmlTemplate=htmlTemplate.Replace("{$News_newtitle$}",classname);

            // A second tag pass with DrabeTra_CMS runs after the article fields are inserted, so
            // any tags inside the content are processed too.
            htmlTemplate=config.GetUserTag(htmlTemplate);
            htmlTemplate=config.ReplaceHtmlTag(htmlTemplate);   
            htmlTemplate=config.GetStaticTag(htmlTemplate);   

            // Previous means the highest YX_ID below the current one in the same class with
            // YX_NewsSH=1. The next query takes the lowest YX_ID above it under the same
            // conditions.
            mysql="select top 1 c.YX_ID,c.YX_NewsTitle,c.YX_Addtime,a.yx_classname,c.YX_newsClass from  YX_CmsArticle as c inner join YX_Article_CMSClass as a on c.yx_newsclass=a.yx_id where c.YX_NewsSH=1 and c.YX_ID<"+Convert.ToInt32(newsid)+" and c.YX_newsClass="+newsclass+" order by c.YX_ID desc";
            
            dr1 =exc_sql.Re_dr(mysql);
            if(dr1.Read())
            {
                // The file name uses the format ss-mm-hh-dd-MM with the dashes removed, followed
                // by the ID. For example, seconds 9, minutes 7, hour 14, day 5 and month 3 give
                // 09, 07, 02, 05 and 03 (hh is 12-hour), so ID 42 becomes 090702050342.htm. The
                // year is not part of the name.
                prenext="上一条：<a href="+config.Hope_SitUrl+"Html\\" +Convert.ToDateTime(dr1["YX_Addtime"]).ToString("ss-mm-hh-dd-MM").Replace("-","") +dr1["YX_ID"] + ".htm>"+ DrabeTra.DrabeTra_fc.newstr(dr1[1].ToString(),18)+"...</a>";
            }
            else
            {
                prenext="上一条没有了。";
            }
            htmlTemplate=htmlTemplate.Replace("{$Show_PrvTitle$}",prenext);
            dr1.Close();


            mysql="select top 1 c.YX_ID,c.YX_NewsTitle,c.YX_Addtime,c.YX_newsClass,a.yx_classname from  YX_CmsArticle as c inner join YX_Article_CMSClass as a on c.yx_newsclass=a.yx_id where c.YX_NewsSH=1 and c.YX_ID>"+Convert.ToInt32(newsid)+" and c.YX_newsClass="+newsclass+" order by c.YX_ID asc";
            dr1 =exc_sql.Re_dr(mysql);
            if(dr1.Read())
            {
                prenext="下一条：<a href="+config.Hope_SitUrl+"Html\\" +Convert.ToDateTime(dr1["YX_Addtime"]).ToString("ss-mm-hh-dd-MM").Replace("-","") +dr1["YX_ID"] + ".htm>"+ DrabeTra.DrabeTra_fc.newstr(dr1[1].ToString(),18)+"...</a>";
            }
            else
            {
                prenext="下一条没有了。";
            }
            htmlTemplate=htmlTemplate.Replace("{$Show_NextTitle$}",prenext);
            dr1.Close();dr1.Dispose();
            s.Append(htmlTemplate);
            // The skin token is replaced last, on the finished builder, so it is covered in every
            // part of the template.
            s.Replace("{$Hope_Skin$}",cmsPage.SitSkinName());
            string path="";
            // The path is the application root plus Html and the same name as the links above,
            // which Ret_url also produces.
            path=System.Web.HttpContext.Current.Server.MapPath("~")+"/Html\\"+Convert.ToDateTime( dr["YX_Addtime"]).ToString("ss-mm-hh-dd-MM").Replace("-","") +dr["YX_ID"] + ".htm";
            config.SetHtml(s,path);
        }
        // Each reader is closed inside the loop, and this closes the wrapper once every row is
        // written.
        exc_sql.Close();




    }
    /// <summary>
    /// Drops the last character, so "abc" returns "ab". An empty string makes Substring(0,-1) throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string cutstr(string str)
    {
        int copylen=str.Length -1;
        string newstr = "";        
        newstr =str.Substring(0,copylen);   
        return newstr;            
    }
    

    /// <summary>
    /// Returns true only when the class row has YX_Child equal to 0. If no row matches, Rows[0]
    /// throws.
    /// </summary>
    private Boolean Check_Class(int YX_ID)
    {
        string sql="select * from YX_Article_CMSClass where YX_ID="+YX_ID;
        DrabeTra.SolsaLio_DB db= new  DrabeTra.SolsaLio_DB();

        DataSet dh=db.Db_ds(sql,"isdel") ;
        int child=Convert.ToInt16(dh.Tables["isdel"].Rows[0]["YX_Child"]);        
        if(child !=0)
        {
            return  false; 
        }
        else
        {
             return  true;
        }
    }
    /// <summary>
    /// Builds the filtered query for the channel, pages it through datalistbind and binds dg1.
    /// Errors are written into the response, and the finally block closes Exc_sql, which Page_Load
    /// and this method opened.
    /// </summary>
    private void  bind(int flag)
    {

        int YX_ChannelID=0;
        if (Request["ChannelID"]!=null )
        {
            YX_ChannelID=Convert.ToInt16(Request["ChannelID"]);
        }



        try
        {
            string sql="";

            Exc_sql.Open(); 
            switch (flag)
            {
                case 0:
                    sql="select * from YX_CmsArticle where YX_ChannelID="+YX_ChannelID+" order by YX_ID desc";
                    break;
                case 1:
                    sql="select * from YX_CmsArticle where YX_ChannelID="+YX_ChannelID+" and YX_NewsSH=0 order by YX_ID desc";
                    break;
                case 2:
                    sql="select * from YX_CmsArticle where YX_ChannelID="+YX_ChannelID+" and YX_NewsSH=1 order by YX_ID desc";
                    break;
                default:
                    // An unknown flag leaves sql empty.
                    break;
            }
            DrabeTra.SolsaLio_DB db= new  DrabeTra.SolsaLio_DB();

            DataSet ds=db.Db_ds(sql,"YX_CmsArticle") ;

            dg1.DataSource =datalistbind(ds);
            dg1.DataBind();


        }
        catch(Exception e)
        {
            Response.Write(e.Message );            
        }
        finally
        {
            Exc_sql.Close();       
        }
    }
    /// <summary>
    /// Pages the YX_CmsArticle table 20 rows at a time, using the page number from the iPage
    /// request value (default 1). For example, 45 rows give PageCount 3, and iPage=2 selects index
    /// 1, which holds rows 21 to 40.
    /// </summary>
    private PagedDataSource datalistbind(DataSet dst)
    {
        PagedDataSource ps =new  PagedDataSource();              
        ps.DataSource=dst.Tables["YX_CmsArticle"].DefaultView;
        ps.AllowPaging=true;
        ps.PageSize=20;

        int ipage;

        if (Request["iPage"]!=null) 
        {
            ipage=Convert.ToInt32(Request["iPage"]);        
        }
        else
        {
            ipage=1;
        }
        

        ps.CurrentPageIndex =ipage-1;
        Label1.Text="当前页：第"+ipage .ToString()+"/"+ps.PageCount +"页";        
        Label2.Text ="共有" +ps.DataSourceCount + "条记录　"+ ps.PageSize +"/页";


        // The links carry YX_fla, classroot, YX_FS and ChannelID so the mode and filter persist.
        // The previous and next links are only set away from the first and last page.
        if (!ps.IsFirstPage)
        {
             prev.NavigateUrl =Request.CurrentExecutionFilePath +"?iPage=" +(ipage-1) +"&YX_fla="+YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];       
        }        
        start.NavigateUrl=Request.CurrentExecutionFilePath  +"?iPage=1&YX_fla="+YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];
        
        if (!ps.IsLastPage )
        {
            next.NavigateUrl=Request.CurrentExecutionFilePath  +"?ipage=" + (ipage+1)+"&YX_fla="+YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];                   
        }
        max.NavigateUrl=Request.CurrentExecutionFilePath+"?iPage="+ps.PageCount +"&YX_fla="+YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];



        // The page dropdown is filled only on first load; after that, view state keeps its items.
        if(!IsPostBack)
        {
            for (int i=1;i<ps.PageCount +1;i++)
            {
                iPage.Items.Add(new ListItem(i.ToString()+"页",i.ToString()));
            }
        }
        return ps;


    }

    /// <summary>
    /// Rebuilds the same filtered query as bind, but takes the page number from the iPage dropdown.
    /// It pages inline because its table is named CmsArticle, while datalistbind looks up
    /// YX_CmsArticle.
    /// </summary>
    protected void sic(object sender, System.EventArgs e)
    {
        int YX_ChannelID=0;
        if (Request["ChannelID"]!=null )
        {
            YX_ChannelID=Convert.ToInt16(Request["ChannelID"]);
        }            

        string sql="";
        if(YX_flag=="")
        {
            fla=0;
        }
        else
        {
            fla=Convert.ToInt16(YX_flag);
        }
        switch (fla)
        {
            case 0:
                sql="select * from YX_CmsArticle where YX_ChannelID="+YX_ChannelID+" order by YX_ID desc";
                break;
            case 1:
                sql="select * from YX_CmsArticle where YX_ChannelID="+YX_ChannelID+" and YX_NewsSH=0 order by YX_ID desc";
                break;
            case 2:
                sql="select * from YX_CmsArticle where YX_ChannelID="+YX_ChannelID+" and YX_NewsSH=1 order by YX_ID desc";
                break;
            default:
                break;
        }
        DrabeTra.SolsaLio_DB db= new  DrabeTra.SolsaLio_DB();

        DataSet ds=db.Db_ds(sql,"CmsArticle") ;
        PagedDataSource ps =new  PagedDataSource();              
        ps.DataSource=ds.Tables["CmsArticle"].DefaultView;
        ps.AllowPaging=true;
        ps.PageSize=20;

        int ipage;

        if (iPage .SelectedValue!=null) 
        {
            ipage=Convert.ToInt32(iPage.SelectedValue);        
        }
        else
        {
            ipage=1;
        }
        

        ps.CurrentPageIndex =ipage-1;
        Label1.Text="当前页：第"+ipage .ToString()+"/"+ps.PageCount +"页";        
        Label2.Text ="共有" +ps.DataSourceCount + "条记录　"+ ps.PageSize +"/页";


        if (!ps.IsFirstPage)
        {
             prev.NavigateUrl =Request.CurrentExecutionFilePath +"?iPage=" +(ipage-1)+"&YX_fla="+YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];       
        }        
        start.NavigateUrl=Request.CurrentExecutionFilePath  +"?iPage=1&YX_fla="+YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];
        
        if (!ps.IsLastPage )
        {
            next.NavigateUrl=Request.CurrentExecutionFilePath  +"?ipage=" + (ipage+1)+"&YX_fla="+YX_flag +"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];                   
        }
        max.NavigateUrl=Request.CurrentExecutionFilePath +"?iPage="+ps.PageCount+"&YX_fla="+YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"];

        // This handler always runs on a postback, so IsPostBack is true and the dropdown is not
        // refilled here.
        if(!IsPostBack)
        {
            for (int i=1;i<ps.PageCount +1;i++)
            {
                iPage.Items.Add(new ListItem(i.ToString()+"页",i.ToString()));
            }
        }

        dg1.DataSource =ps;
        dg1.DataBind();
    }
    /// <summary>
    /// Looks up a class name by id through the Re_dr overload that takes a table name. It returns
    /// "" when no row is found or an error is written to the response.
    /// </summary>
    public string Ret_name(int YX_ID)
    {
        string temp="";
        try
        {
            Exc_sql.Open(); 
            SqlDataReader dr=Exc_sql.Re_dr(YX_ID,"YX_Article_CMSClass");
            if(dr.Read())
            {
                temp=dr["YX_ClassName"].ToString();
            }
            dr.Close();
        }
        catch(Exception e)
        {
            Response.Write(e.Message );
        }
        finally
        {
            Exc_sql.Close();       
        }
        return temp;
    }
    /// <summary>
    /// Gives the relative link to an article's static page, using the same naming as SetHtml. An
    /// unparseable date writes the error and returns "".
    /// </summary>
    public string Ret_url(int YX_ID,string date)
    {
        string  temp="";

        try 
        {
            temp="../Html/" +Convert.ToDateTime(date).ToString("ss-mm-hh-dd-MM").Replace("-","") +YX_ID + ".htm";            
        }
        catch(Exception e)
        {
            Response.Write(e.Message );
        }
        return temp;    
    }
    /// <summary>
    /// Wraps the text in red when bs is 1 and in grey for any other value.
    /// </summary>
    public string  Ret_stat(int bs,string str)
    {
        string temp="";
        if(bs==1)
        {
            temp ="<span style='color:red'>"+str+"</span>";
        }
        else
        {
            temp ="<span style='color:#cccccc'>"+str+"</span>";
        }
        return temp;
    }
    /// <summary>
    /// Header and footer items have ItemIndex -1 and are skipped.
    /// </summary>
    protected void dg1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
    {
        if(e.Item.ItemIndex==-1)
	    {
		    return;
	    }
	    e.Item.Attributes.Add("bgcolor","#F6F6F6");
	    e.Item.Attributes.Add("style","cursor:hand");
	    // Attributes render as key="value", so the key text followed by the quoted color forms a
	    // complete mouse handler.
	    e.Item.Attributes.Add("onMouseOver=this.style.backgroundColor","#EDEBEF");
        e.Item.Attributes.Add("onMouseOut=this.style.backgroundColor","#F6F6F6");     
    }

    /// <summary>
    /// Applies the action code chosen in DropDownList1 to the ids posted in YX_CH, a comma-joined
    /// list of checkbox values.
    /// </summary>
    protected void Button2_Click(object sender, System.EventArgs e)
    {
        RALTAFEN.Pages.ArticleCMS art=new  RALTAFEN.Pages.ArticleCMS();
        DrabeTra.YX_sql exc_sql=new DrabeTra.YX_sql();
        exc_sql.Open(); 
        string YX_flag=DropDownList1.SelectedValue;
        string  YX_CH=Request.Form["YX_CH"];
        string sql="";
        if(YX_CH !=null)
        {
            // Keeps only the parts that parse as integers, so "3, x,7" becomes "3,7". If none
            // parse, YX_CH becomes empty.
            System.Collections.Generic.List<string> ids=new System.Collections.Generic.List<string>();
            foreach(string part in YX_CH.Split(','))
            {
                int n;
                if(int.TryParse(part.Trim(),out n))
                {
                    ids.Add(n.ToString());
                }
            }
            YX_CH=string.Join(",",ids.ToArray());

            // The action codes are: 0 and 10 set and clear the review flag, 1 deletes the selected
            // articles along with their files, 2 and 3 set and clear Stat2, 4 and 5 Stat1, 6 and 7
            // Stat3, 8 deletes the whole channel, and 9 reviews the whole channel. Codes 8 and 9
            // ignore the ids but still need YX_CH to be posted.
            if(YX_flag=="0")
            {
                sql="update YX_CmsArticle set YX_NewsSH=1 where YX_ID in ("+YX_CH+")";
            }
            else if(YX_flag=="1")
            {
                string [] id=YX_CH.Split(',');
                for(int i=0;i<id.Length;i++)
                {
                    art.DelHtmlFile(art.GetHtmlFileName(id[i]));
                }
                sql="delete from  YX_CmsArticle where YX_ID in ("+YX_CH+")";
            }

            else if(YX_flag=="10")
            {
                sql="update YX_CmsArticle set YX_NewsSH=0 where YX_ID in ("+YX_CH+")";
            }
            else if(YX_flag=="6")
            {
                sql="update YX_CmsArticle set YX_Stat3=1 where YX_ID in ("+YX_CH+")";
            }

            else if(YX_flag=="7")
            {
                sql="update YX_CmsArticle set YX_Stat3=0 where YX_ID in ("+YX_CH+")";
            }
            else if(YX_flag=="4")
            {
                sql="update YX_CmsArticle set YX_Stat1=1 where YX_ID in ("+YX_CH+")";
            }
            else if(YX_flag=="5")
            {
                sql="update YX_CmsArticle set YX_Stat1=0 where YX_ID in ("+YX_CH+")";
            }
            else if(YX_flag=="2")
            {
                sql="update YX_CmsArticle set YX_Stat2=1 where YX_ID in ("+YX_CH+")";
            }

            else if(YX_flag=="3")
            {
                sql="update YX_CmsArticle set YX_Stat2=0 where YX_ID in ("+YX_CH+")";
            }
            else if(YX_flag=="8")
            {
                sql="select * from YX_CmsArticle where YX_ChannelID="+Convert.ToInt32(Request["ChannelID"]);
                // Removes the static file for every article in the channel before the delete
                // statement runs.
                SqlDataReader dr=Exc_sql.Re_dr(sql);
                while(dr.Read())
                {
                    art.DelHtmlFile(art.GetHtmlFileName(dr["YX_ID"].ToString()));
                }
                dr.Close();
                Exc_sql.Close();

                sql="delete from YX_CmsArticle where YX_ChannelID="+Convert.ToInt32(Request["ChannelID"]);
            }
            else if(YX_flag=="9")
            {
                sql="update YX_CmsArticle set YX_NewsSH=1 where YX_ChannelID="+Convert.ToInt32(Request["ChannelID"]);
            }
            exc_sql.YX_ExecSql(sql);
            exc_sql.Close();
            // this.YX_flag is the query-string field, not the dropdown value held in the local
            // variable of the same name.
            DrabeTra.DrabeTra_fc.Show_Msg("操作成功",Request.CurrentExecutionFilePath+"?iPage=1&YX_fla="+this.YX_flag+"&classroot="+classid+"&YX_FS="+Request.QueryString["YX_FS"]+"&ChannelID="+Request["ChannelID"]);
        }
        else
        {
            exc_sql.Close();
            DrabeTra.DrabeTra_fc.Show_Msg("请选择项");
        }      
    }

    /// <summary>
    /// Searches the channel: the stat value adds a flag condition, sj adds a title match, and a
    /// classroot of 0 means every class. The local classid hides the field but comes from the same
    /// request value.
    /// </summary>
    protected void Button3_Click(object sender, System.EventArgs e)
    {


        Panel1.Visible=false;
        Panel2.Visible=true;
        string sql="";
        string temp="";
        int classid=Convert.ToInt16(System.Web.HttpContext.Current.Request["classroot"]);        


        switch (stat.Value)
        {
            case "1":
                temp="";
                break;
            case "2":
                temp=" and yx_stat1=1";
                break;
            case "3":
                temp=" and yx_stat2=1";
                break;
            case "4":
                temp=" and yx_stat3=1";
                break;
            case "5":
                temp=" and yx_newssh=1";
                break;


        }

        if(sj.Text !="")
        {
            // Quotes are doubled, so O'Neil becomes like '%O''Neil%'.
            temp=temp+" and yx_newstitle like '%"+sj.Text.Replace("'","''")+"%'";
        }
        if(classid==0)
        {
            sql="select * from YX_CmsArticle where YX_ChannelID="+Convert.ToInt16(Request["ChannelID"])+temp+" order by YX_ID desc";
        }
        else
        {
            sql="select * from YX_CmsArticle where YX_ChannelID="+Convert.ToInt16(Request["ChannelID"])+" and YX_NewsClass="+classid+temp+" order by YX_ID desc";
        }
        DrabeTra.SolsaLio_DB db= new  DrabeTra.SolsaLio_DB();

        DataSet ds=db.Db_ds(sql,"YX_CmsArticle") ;

        // datalistbind reads the page from the iPage request value, which falls back to 1 when
        // absent.
        dg1.DataSource =datalistbind(ds);
        dg1.DataBind();


        
    
    }
}
