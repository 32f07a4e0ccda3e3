using System.Net;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the running site (./run.sh test starts it) over HTTP as a browser does.
static class Site
{
    /// <summary>
    /// One client for all requests; the tests run one at a time because they share this site and
    /// its database.
    /// </summary>
    static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };

    public static string Get(string url) => Http.GetStringAsync(url).Result;

    // GETs the page, then posts its hidden fields back with the given fields (name, value, name, value...).
    public static string Post(string url, params string[] fields) => PostBack(url, Get(url), fields);

    public static string PostBack(string url, string page, params string[] fields)
    {
        // Only hidden fields whose names start with "__" are taken, with attributes in name, id,
        // value order. The values are HTML-decoded back to what the page was given.
        var form = Regex.Matches(page, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"")
            .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value))).ToList();
        for (int i = 0; i < fields.Length; i += 2)
            form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
        return Http.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    // The id of a category, read from the category selector of the add form.
    public static string ClassId(string name) =>
        Regex.Match(Get("YX_AddArticleClass.aspx?ChannelID=1"), "<option value=\"(\\d+)\"[^>]*>[　├]*" + name + "</option>").Groups[1].Value;

    public static string AddClass(string name, string parent = "0") =>
        Post("YX_AddArticleClass.aspx?ChannelID=1", "ClassName", name, "Keys_Words", name, "content1", "说明", "classroot", parent, "HiddenField1", "1", "Button1", "添加");

    // Runs SQL on the SQL Server stand-in's database file, for rows no page can make.
    public static void Sql(string sql)
    {
        using var db = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(AppContext.BaseDirectory, "../../../../.run/YX_CMS.db"));
        db.Open();
        new Microsoft.Data.Sqlite.SqliteCommand(sql, db).ExecuteNonQuery();
    }

    /// <summary>
    /// Appends six hex digits of a new GUID, for example "类" becomes "类3f9a0c", so reruns never
    /// collide.
    /// </summary>
    public static string Unique(string name) => name + Guid.NewGuid().ToString("N").Substring(0, 6);
}
