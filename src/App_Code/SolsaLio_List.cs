/*
 * Adds a category to YX_Article_CMSClass. It first reads existing rows to work out the new node's
 * root number, depth, place in the order and previous sibling. It then shifts every row from that
 * place down by one, inserts the node, and updates the previous sibling's next link and the
 * parent's child count. All statements after the reads share one open connection, which @@IDENTITY
 * needs to return this insert's id.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DrabeTra
{
    /// <summary>
    /// 分类树：YX_OrderID 是整个表的显示顺序，YX_PrevID/YX_NextID 连接同级分类
    /// </summary>
    public class SolsaLio_List
    {
        public void Add_ArticleClass(int ParentID, string classname, string keywords, string content, int ChannelId, int PageType)
        {
            int RootID, DePath, OrderID, PrevID;
            if (ParentID == 0)
            {
                // A top-level category starts a new root: the highest root plus one, e.g. roots 1
                // to 3 give 4, or 1 when the table is empty.
                RootID = SolsaLio_DB.Retint("select count(*) from YX_Article_CMSClass") == 0 ? 1 : SolsaLio_DB.Retint("select max(YX_RootID) from YX_Article_CMSClass") + 1;
                DePath = 0;
                // A top-level category goes after every row in the table, e.g. with 5 rows it
                // takes OrderID 6.
                OrderID = SolsaLio_DB.Retint("select count(*) from YX_Article_CMSClass") + 1;
                PrevID = SolsaLio_DB.Retint("select count(*) from YX_Article_CMSClass where YX_ParentID=0 and YX_ChannelClass=" + ChannelId) == 0 ? 0
                    : SolsaLio_DB.Retint("select top 1 YX_ID from YX_Article_CMSClass where YX_ParentID=0 and YX_ChannelClass=" + ChannelId + " order by YX_OrderID desc");
            }
            else
            {
                // A ParentID with no row makes Rows[0] throw before anything is written.
                DataRow parent = new SolsaLio_DB().Db_ds("select * from YX_Article_CMSClass where YX_ID=" + ParentID, "parent").Tables["parent"].Rows[0];
                RootID = Convert.ToInt32(parent["YX_RootID"]);
                DePath = Convert.ToInt32(parent["YX_DePath"]) + 1;
                //放在父分类最后一个子孙分类之后
                string after = " from YX_Article_CMSClass where YX_OrderID>" + parent["YX_OrderID"] + " and YX_DePath<" + DePath;
                // The first later row shallower than the new node ends the parent's subtree. E.g.
                // take a parent at order 3, depth 0, with descendants at 4 and 5 and the next root
                // at 6. The new node (depth 1) takes 6 and the old 6 moves to 7. With no such row
                // it goes last.
                OrderID = SolsaLio_DB.Retint("select count(*)" + after) == 0 ? SolsaLio_DB.Retint("select count(*) from YX_Article_CMSClass") + 1
                    : SolsaLio_DB.Retint("select min(YX_OrderID)" + after);
                // A parent with no children yet gives PrevID 0; otherwise the previous sibling is
                // its child that comes last in the order.
                PrevID = Convert.ToInt32(parent["YX_Child"]) == 0 ? 0
                    : SolsaLio_DB.Retint("select top 1 YX_ID from YX_Article_CMSClass where YX_ParentID=" + ParentID + " order by YX_OrderID desc");
            }
            YX_sql Sql = new YX_sql();
            Sql.Open();
            // The shift has to come before the insert so that OrderID is free for the new row.
            Sql.YX_ExecSql("update YX_Article_CMSClass set YX_OrderID=YX_OrderID+1 where YX_OrderID>=" + OrderID);
            SqlCommand cmd = new SqlCommand("insert into YX_Article_CMSClass (YX_ClassName,YX_KeyWords,YX_Readme,YX_ChannelClass,YX_ParentID,YX_RootID,YX_DePath,YX_OrderID,YX_Child,YX_PrevID,YX_NextID,YX_PageType)"
                + " values (@ClassName,@KeyWords,@Readme," + ChannelId + "," + ParentID + "," + RootID + "," + DePath + "," + OrderID + ",0," + PrevID + ",0," + PageType + ")", Sql.con);
            cmd.Parameters.AddWithValue("@ClassName", classname);
            cmd.Parameters.AddWithValue("@KeyWords", keywords);
            cmd.Parameters.AddWithValue("@Readme", content ?? "");
            cmd.ExecuteNonQuery();
            int YX_ID = Convert.ToInt32(new SqlCommand("select @@IDENTITY", Sql.con).ExecuteScalar());
            Sql.YX_ExecSql("update YX_Article_CMSClass set YX_NextID=" + YX_ID + " where YX_ID=" + PrevID);
            Sql.YX_ExecSql("update YX_Article_CMSClass set YX_Child=YX_Child+1 where YX_ID=" + ParentID);
            Sql.Close();
        }
    }
}
