/*
 * Runs a query into a DataSet table or reads one integer, and each call uses a new YX_sql
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DrabeTra
{
    public class SolsaLio_DB
    {
        public DataSet Db_ds(string sql, string table)
        {
            YX_sql Sql = new YX_sql();
            SqlDataAdapter da = new SqlDataAdapter(sql, Sql.con);
            DataSet ds = new DataSet();
            da.Fill(ds, table);
            return ds;
        }
        public static int Retint(string sql)
        {
            YX_sql Sql = new YX_sql();
            try
            {
                Sql.Open();
                SqlCommand cmd = new SqlCommand(sql, Sql.con);
                // No result row gives 0, and the finally closes the connection even when the query
                // fails.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally
            {
                Sql.Close();
            }
        }
    }
}
