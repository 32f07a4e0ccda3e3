/*
 * Static helpers that check numbers, show browser alerts that end the response, and truncate
 * strings.
 */
using System;
using System.Web;

namespace DrabeTra
{
    public class DrabeTra_fc
    {
        //非法数字返回空字符串
        public static string Check_num(string num)
        {
            int n;
            // A parsing input is returned unchanged, keeping any whitespace TryParse accepts, and
            // null gives an empty string.
            return int.TryParse(num, out n) ? num : "";
        }
        public static void Show_Msg(string msg, string url)
        {
            HttpContext.Current.Response.Write("<script>alert('" + msg + "');location.href='" + url + "';</script>");
            // Ending the response stops the page, so code after the call does not run.
            HttpContext.Current.Response.End();
        }
        public static void Show_Msg(string msg)
        {
            HttpContext.Current.Response.Write("<script>alert('" + msg + "');history.back();</script>");
            HttpContext.Current.Response.End();
        }
        //截取字符串
        public static string newstr(string str, int len)
        {
            return str.Length > len ? str.Substring(0, len) : str;
        }
    }
}
