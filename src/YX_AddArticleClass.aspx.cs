/*
 * Adds, lists and deletes the article classes of a channel; the classes form a tree with parent,
 * depth, child count, sibling links and an order number. Page_Load picks the mode from YX_SF:
 * Manage shows the grid filled by bind, Del removes the class given by YX_MID, and any other value
 * shows the add form. Button1_Click inserts a class through SolsaLio_List after check_name
 * confirms the name is unused. Str_Class and ShowPage are public helpers that turn a class ID and
 * a page-type flag into display text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DrabeTra;
using System.Data.SqlClient;

public partial class Admin_channel_YX_AddArticleClass : System.Web.UI.Page
{    
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // The channel is kept in HiddenField1 on the first request, and Button1_Click reads it
            // from there rather than from the query string.
            HiddenField1.Value = Request["ChannelID"];
            this.Page.Title = Application["http"].ToString();
            // Convert.ToInt16 returns 0 for a missing YX_MID and throws for values outside -32768
            // to 32767.
            int YX_ID = Convert.ToInt16(Request.QueryString["YX_MID"]);
            string sf = Request.QueryString["YX_SF"];
            if (sf != null && sf == "Manage")
            {
                Panel1.Visible = false;
                Panel2.Visible = true;

                bind();
            }
            else
            {
                Panel2.Visible = false;
                Panel1.Visible = true;
            }
            // Del is checked after the panel choice, so the add form is made visible first. Then
            // del runs, which either redirects to the Manage view or stops the response with an
            // alert.
            if (sf == "Del")
            {
                del(YX_ID);
            }
        }  
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        SolsaLio_List cls = new SolsaLio_List();
        // ParentID comes from the posted classroot field. PageType is 1 when CheckBox1 is checked
        // and 0 otherwise, matching the values ShowPage labels.
        int ParentID = Convert.ToInt16(Request.Form["classroot"]);
        string classname = this.ClassName.Text;
        string keywords = this.Keys_Words.Text;
        string content = Request.Form["content1"];
        int ChannelId = Convert.ToInt16(HiddenField1.Value);
        int PageType = 0;
        if (CheckBox1.Checked)
        {
            PageType = 1;
        }
        // The insert happens only if no class in the table already has this name. check_name has
        // no channel filter, so a name already used in another channel is also rejected.
        if (check_name(classname))
        {
           
            cls.Add_ArticleClass(ParentID,classname,keywords,content,ChannelId,PageType);           
            DrabeTra.DrabeTra_fc.Show_Msg("操作成功！", "YX_AddArticleClass.aspx?ChannelID=" + Request["ChannelID"]);
        }
        else
        {
            Response.Write("<script>alert('该分类名称已经存在！返回请从新填写！');history.back()</script>");
            Response.End();
        }        
    }
    private void bind()
    {
        YX_sql Sql = new YX_sql(); 
        // Rows come back sorted by YX_OrderID and then YX_RootID, so the grid follows the stored
        // order number.
        string sql = "select * from YX_Article_CMSClass  where YX_ChannelClass="+Convert.ToInt16(Request["ChannelID"])+" order by YX_OrderID,YX_RootID";
        SqlCommand yx = new SqlCommand(sql, Sql.con);
        SqlDataAdapter da = new SqlDataAdapter();
        da.SelectCommand = yx;
        DataSet ds = new DataSet();
        da.Fill(ds, "tab2");
        this.dg1.DataSource = ds.Tables["tab2"].DefaultView;
        this.dg1.DataBind();
        Sql.Close();
    }
    public string Str_Class(int YX_ID)
    {
        YX_sql Sql = new YX_sql();
        Sql.Open();
        string sql = "select * from YX_Article_CMSClass where YX_ID="+YX_ID+"";
        SqlDataAdapter da = new SqlDataAdapter(sql, Sql.con);
        DataSet ds = new DataSet();
        da.Fill(ds, "NewClass");
        Sql.Close();
        DataTable table = ds.Tables["NewClass"];
        DataRow dr = table.Rows[0];
        string ClassName = "";
        string Indent = "";
        if (table.Rows.Count > 0)
        {
            // Top-level classes (YX_ParentID 0) are shown in bold. Others get three &nbsp; per
            // YX_DePath level, plus a fixed three and a branch mark, so depth 2 gives nine &nbsp;
            // before the mark.
            if (Convert.ToInt16(dr["YX_ParentID"]) == 0)
            {
                ClassName = ClassName + "&nbsp;<b>" + dr["YX_ClassName"].ToString() + "</b>";
            }
            else
            {
                for (int i = Convert.ToInt16(dr["YX_DePath"]), j = 0; j < i; j++)
                {
                    Indent += "&nbsp;&nbsp;&nbsp;";                    
                }
                ClassName = ClassName +Indent+ "&nbsp;&nbsp;&nbsp;├" + dr["YX_ClassName"].ToString();
            }
            return ClassName;
        }
        else
        {
            return ClassName;
        }
    }
    private void del(int YX_ID)
    {
        YX_sql Sql = new YX_sql();
        Sql.Open();
        string sql = "select * from YX_Article_CMSClass where YX_ID=" + YX_ID + "";
        SolsaLio_DB Sqlshow = new SolsaLio_DB();
        DataSet ds = Sqlshow.Db_ds(sql, "isdel");
        // The row's child count, sibling links, parent and order number are read first, because
        // the deletion below must patch the neighbouring rows with them.
        int child = Convert.ToInt16(ds.Tables["isdel"].Rows[0]["YX_Child"]);
        int PrevID = Convert.ToInt16(ds.Tables["isdel"].Rows[0]["YX_PrevID"]);
        int NextID = Convert.ToInt16(ds.Tables["isdel"].Rows[0]["YX_NextID"]);
        int ParentID = Convert.ToInt16(ds.Tables["isdel"].Rows[0]["YX_ParentID"]);
        int OrderID = Convert.ToInt16(ds.Tables["isdel"].Rows[0]["YX_OrderID"]);
        // A class that still has children is refused: the alert goes back a page and Response.End
        // stops processing.
        if (child != 0)
        {
            Sql.Close();
            Response.Write("<script>alert(\"不能删除该栏目,要删除改栏目请删除该栏目下的自栏目！\");history.back();</script>");
            Response.End();
        }
        else
        {
            if (ParentID != 0)
            {
                sql = "update YX_Article_CMSClass set YX_Child=YX_Child-1 where YX_ID=" + ParentID + "";
                SqlCommand cmd = new SqlCommand(sql, Sql.con);
                cmd.ExecuteNonQuery();
            }
            // Deleting unlinks the class from its siblings' doubly linked list: the previous
            // sibling now points to the next one, and the next one points back to the previous.
            // With no previous sibling, the next one becomes first with YX_PrevID 0.
            if (PrevID != 0)
            {
                sql = "update YX_Article_CMSClass set YX_NextID=" + NextID + " where YX_ID=" + PrevID + "";
                SqlCommand cmd1 = new SqlCommand(sql, Sql.con);
                cmd1.ExecuteNonQuery();
                sql = "update YX_Article_CMSClass set YX_PrevID=" + PrevID + " where YX_ID=" + NextID + "";
                SqlCommand cmd2 = new SqlCommand(sql, Sql.con);
                cmd2.ExecuteNonQuery();
            }
            else
            {
                if (NextID != 0)
                {
                    sql = "update YX_Article_CMSClass set YX_PrevID=0 where YX_ID=" + NextID + "";
                    SqlCommand cmd3 = new SqlCommand(sql, Sql.con);
                    cmd3.ExecuteNonQuery();
                }
            }
            sql = "delete from YX_Article_CMSClass where YX_ID=" + YX_ID + "";
            SqlCommand cmd4 = new SqlCommand(sql, Sql.con);
            cmd4.ExecuteNonQuery();
            // After the row is removed, every class with a larger YX_OrderID moves down by one,
            // with no channel condition; deleting order 5 turns 6 and 7 into 5 and 6. All articles
            // filed under the deleted class are then deleted too.
            sql = "update YX_Article_CMSClass set YX_OrderID=YX_OrderID-1 where YX_OrderID>" + OrderID + "";
            SqlCommand cmd5 = new SqlCommand(sql, Sql.con);
            cmd5.ExecuteNonQuery();
            sql = "delete from YX_CmsArticle where YX_NewsClass=" + YX_ID + "";
            Sql.YX_ExecSql(sql);
            Sql.Close();
            Response.Redirect("YX_AddArticleClass.aspx?YX_SF=Manage&ChannelID=" + Request["ChannelId"]);
        }
        Sql.Close();
    }
    public bool check_name(string classname)
    {
        YX_sql Sql = new YX_sql();
        Sql.Open(); 
        try
        {
            string sql = "select count(*) from YX_Article_CMSClass where YX_ClassName=@ClassName";
            SqlCommand yx = new SqlCommand(sql, Sql.con);
            // The name is passed as a parameter, and a null name is compared as an empty string.
            yx.Parameters.AddWithValue("@ClassName", classname ?? "");
            
            int Num = 0;
            Num = Convert.ToInt16(yx.ExecuteScalar());
            // A count of 0 means the name is free and returns true, and any match returns false.
            if (Num == 0)
            {
                return true;
                
            }
            else
            {
                return false;
                
            }
        }
        catch (Exception ex)
        {
            // On a database error the message is written out and Response.End stops the request,
            // so the caller never acts on the false return.
            Response.Write(ex.Message);
            Response.End();
            return false;
        }
        finally
        {
            Sql.Close();
        }
    }
    public string ShowPage(int PageType)
    {
        string str="";
        // Only 1 and 0 map to the two page-type labels; any other value gives an empty string.
        switch (PageType)
        {
            case 1:
                str = "单页";
                break;
            case 0:
                str = "分类型";
                break;

        }
        return str;
    }
}
