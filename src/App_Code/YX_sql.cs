/*
 * Wraps one SqlConnection per instance, built from the ConnectionString setting, for readers and
 * non-query commands.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DrabeTra
{
    /// <summary>
    /// 数据库连接：每个对象有自己的连接
    /// </summary>
    public class YX_sql
    {
        public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

        public void Open()
        {
            // The open step is skipped when the connection is already open, so Re_dr and
            // YX_ExecSql can be called repeatedly on one instance.
            if (con.State != ConnectionState.Open)
            {
                con.Open();
            }
        }
        public void Close()
        {
            con.Close();
        }
        public SqlDataReader Re_dr(string sql)
        {
            Open();
            SqlCommand cmd = new SqlCommand(sql, con);
            // The connection is left open because the reader needs it, and the caller ends it with
            // Close.
            return cmd.ExecuteReader();
        }
        public SqlDataReader Re_dr(int YX_ID, string table)
        {
            return Re_dr("select * from " + table + " where YX_ID=" + YX_ID);
        }
        public int YX_ExecSql(string sql)
        {
            Open();
            SqlCommand cmd = new SqlCommand(sql, con);
            return cmd.ExecuteNonQuery();
        }
    }
}
