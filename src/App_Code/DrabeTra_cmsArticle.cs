/*
 * Holds one YX_CmsArticle row as properties. retNews fills them from the row with a given YX_ID,
 * while AddNews and updatenews write the current values back through Save, which binds them as
 * named parameters. Callers set the properties before saving. Each method builds its own YX_sql
 * and closes it at its end, so no connection is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DrabeTra
{
    /// <summary>
    /// 文章：YX_CmsArticle 的一行
    /// </summary>
    public class DrabeTra_cmsArticle
    {
        public string YXnewstitle { get; set; }
        public int YXnewsclass { get; set; }
        public int YXNewsSH { get; set; }
        public string YXPicUrl { get; set; }
        public int YXShowPic { get; set; }
        public int YXStat1 { get; set; }
        public int YXStat2 { get; set; }
        public int YXStat3 { get; set; }
        /// <summary>
        /// Not read by retNews and not bound by Save. AddNews writes it into the SQL text as a
        /// number, and updatenews leaves the stored count as it is.
        /// </summary>
        public int YXViewNum { get; set; }
        public string YXContent1 { get; set; }
        public DateTime YXAddtime { get; set; }
        public int YXChannelID { get; set; }

        public void retNews(int YX_ID)
        {
            YX_sql Sql = new YX_sql();
            SqlDataReader dr = Sql.Re_dr(YX_ID, "YX_CmsArticle");
            // With no row for YX_ID the properties keep whatever values they had, and no error is
            // raised.
            if (dr.Read())
            {
                YXnewstitle = dr["YX_NewsTitle"].ToString();
                // Convert.ToInt32 throws on a DBNull column, while ToString on DBNull gives an
                // empty string. So a null number column fails the load but a null text column does
                // not.
                YXnewsclass = Convert.ToInt32(dr["YX_NewsClass"]);
                YXNewsSH = Convert.ToInt32(dr["YX_NewsSH"]);
                YXPicUrl = dr["YX_PicUrl"].ToString();
                YXShowPic = Convert.ToInt32(dr["YX_ShowPic"]);
                YXStat1 = Convert.ToInt32(dr["YX_Stat1"]);
                YXStat2 = Convert.ToInt32(dr["YX_Stat2"]);
                YXStat3 = Convert.ToInt32(dr["YX_Stat3"]);
                YXContent1 = dr["YX_Content"].ToString();
                YXAddtime = Convert.ToDateTime(dr["YX_Addtime"]);
                YXChannelID = Convert.ToInt32(dr["YX_ChannelID"]);
            }
            dr.Close();
            Sql.Close();
        }
        public void updatenews(int YX_ID)
        {
            // The id goes into the SQL text, while each @ name here must be one that Save adds as
            // a parameter.
            Save("update YX_CmsArticle set YX_NewsTitle=@NewsTitle,YX_NewsClass=@NewsClass,YX_NewsSH=@NewsSH,YX_PicUrl=@PicUrl,YX_ShowPic=@ShowPic,YX_Stat1=@Stat1,YX_Stat2=@Stat2,YX_Stat3=@Stat3,"
                + "YX_Content=@Content,YX_Addtime=@Addtime,YX_ChannelID=@ChannelID where YX_ID=" + YX_ID);
        }
        //新文章 default_html=0：等待生成静态页面
        public void AddNews()
        {
            Save("insert into YX_CmsArticle (YX_NewsTitle,YX_NewsClass,YX_NewsSH,YX_PicUrl,YX_ShowPic,YX_Stat1,YX_Stat2,YX_Stat3,YX_Content,YX_Addtime,YX_ChannelID,YX_ViewNum,default_html)"
                + " values (@NewsTitle,@NewsClass,@NewsSH,@PicUrl,@ShowPic,@Stat1,@Stat2,@Stat3,@Content,@Addtime,@ChannelID," + YXViewNum + ",0)");
        }
        private void Save(string sql)
        {
            YX_sql Sql = new YX_sql();
            Sql.Open();
            SqlCommand cmd = new SqlCommand(sql, Sql.con);
            cmd.Parameters.AddWithValue("@NewsTitle", YXnewstitle);
            cmd.Parameters.AddWithValue("@NewsClass", YXnewsclass);
            cmd.Parameters.AddWithValue("@NewsSH", YXNewsSH);
            cmd.Parameters.AddWithValue("@PicUrl", YXPicUrl);
            cmd.Parameters.AddWithValue("@ShowPic", YXShowPic);
            cmd.Parameters.AddWithValue("@Stat1", YXStat1);
            cmd.Parameters.AddWithValue("@Stat2", YXStat2);
            cmd.Parameters.AddWithValue("@Stat3", YXStat3);
            cmd.Parameters.AddWithValue("@Content", YXContent1);
            cmd.Parameters.AddWithValue("@Addtime", YXAddtime);
            cmd.Parameters.AddWithValue("@ChannelID", YXChannelID);
            // The finally closes the connection even when the statement throws, and the exception
            // still reaches the caller.
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                Sql.Close();
            }
        }
    }
}
