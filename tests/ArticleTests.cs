/*
 * xUnit tests that drive YX_News.aspx and EditNews.aspx through Site's HTTP helpers. Each test
 * makes its own uniquely named category and articles, then checks the admin list, the generated
 * Html pages and their HTTP status. Row pulls an article's id, page path and marks out of the list
 * HTML, so the assertions rest on that exact markup. Batch posts ticked ids with an action code.
 * The site and database are shared, so tests mostly look for their own unique titles.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using static Site;

public class ArticleTests
{
    internal const string Admin = "YX_News.aspx?YX_FS=Admin&ChannelID=1";

    /// <summary>
    /// CH2 carries the title, classroot the category and FreeTextBox1 the body. Extra fields follow
    /// the defaults, so a repeated name such as FreeTextBox1 posts both values.
    /// </summary>
    internal static string AddArticle(string title, string classId, params string[] fields) =>
        Post("YX_News.aspx?ChannelID=1", new[] { "CH2", title, "classroot", classId, "imgUrl", "", "FreeTextBox1", "正文" + title, "HiddenField1", "1", "Button1", "添加" }.Concat(fields).ToArray());

    /// <summary>
    /// A fresh top-level category with no children, which the add form accepts as a place for
    /// articles.
    /// </summary>
    static string LeafClass() { string name = Unique("类"); AddClass(name); return ClassId(name); }

    // The admin list's row of an article: its id, the link to its static page, its marks.
    static Match Row(string list, string title) =>
        Regex.Match(list, "name=\"YX_CH\" value=\"(\\d+)\" /></td><td><a href=\"../(Html/\\d+\\.htm)\" target=\"_blank\">" + title + "</a>.*?</tr>", RegexOptions.Singleline);

    /// <summary>
    /// Each id is posted as a ticked YX_CH box. The action is the DropDownList1 value, e.g. 1
    /// deletes and 8 deletes all.
    /// </summary>
    static string Batch(string action, params string[] ids) =>
        Post(Admin, ids.SelectMany(id => new[] { "YX_CH", id }).Concat(new[] { "DropDownList1", action, "Button2", "执行" }).ToArray());

    /// <summary>
    /// Uses GetAsync on a new client because Site.Get's GetStringAsync throws on a 404 instead of
    /// returning it.
    /// </summary>
    static HttpStatusCode Status(string url) => new HttpClient().GetAsync("http://127.0.0.1:8080/" + url).Result.StatusCode;

    [Fact]
    public void AddedArticlesGetStaticPagesFromTheTemplate()
    {
        string cid = LeafClass(), first = Unique("第一篇"), second = Unique("第二篇");
        // CheckBox1 audits the article and CH14 gives it the red 荐 mark checked below.
        Assert.Contains("添加成功", AddArticle(first, cid, "CH14", "on", "CheckBox1", "on"));
        AddArticle(second, cid, "CheckBox1", "on", "FreeTextBox1", "<b>粗体</b>");
        string list = Get(Admin), firstPage = Row(list, first).Groups[2].Value;
        Assert.Contains("color:red'>荐", Row(list, first).Value);
        string page = Get(Row(list, second).Groups[2].Value);
        Assert.Contains("<h1>" + second + "</h1>", page);
        Assert.Contains("<b>粗体</b>", page);
        Assert.Contains("ClassId=" + cid + " target=_blank>类", page);
        Assert.Contains("<title>" + second + " - 新闻网</title>", page);
        Assert.Contains("联系我们：news@example.com", page);
        Assert.Contains("版权所有 新闻网", page);
        Assert.Contains("Skin/Default/style.css", page);
        // The second page links back to the first. Substring(5) drops "Html/", e.g. Html/12.htm
        // gives 12.htm, and the link joins it with a backslash.
        Assert.Contains("上一条：<a href=http://127.0.0.1:8080/Html\\" + firstPage.Substring(5) + ">", page);
        // The first article of a fresh category has no previous one.
        Assert.Contains("上一条没有了", Get(firstPage));
    }

    [Fact]
    public void AddRefusesNoCategoryAndACategoryWithSubCategories()
    {
        string parent = Unique("根"), title = Unique("不存");
        AddClass(parent);
        AddClass(Unique("枝"), ClassId(parent));
        // Category 0 stands for none chosen.
        Assert.Contains("请重新选择分类", AddArticle(title, "0"));
        Assert.Contains("不能在该根分类", AddArticle(title, ClassId(parent)));
        Assert.DoesNotContain(title, Get(Admin));
    }

    [Fact]
    public void ListFiltersByAudit()
    {
        string cid = LeafClass(), audited = Unique("已审"), waiting = Unique("待审");
        AddArticle(audited, cid, "CheckBox1", "on");
        AddArticle(waiting, cid);
        // YX_fla=1 lists only unaudited articles and YX_fla=2 only audited ones.
        string notAudited = Get(Admin + "&YX_fla=1"), auditedList = Get(Admin + "&YX_fla=2");
        Assert.Contains(waiting, notAudited);
        Assert.DoesNotContain(audited, notAudited);
        Assert.Contains(audited, auditedList);
        Assert.DoesNotContain(waiting, auditedList);
    }

    [Fact]
    public void ListPagesByTwentyThroughTheNextLinkAndTheDropDown()
    {
        string cid = LeafClass(), oldest = Unique("最早");
        AddArticle(oldest, cid);
        // Twenty newer articles push the oldest off the 20-row first page.
        for (int i = 0; i < 20; i++)
            AddArticle(Unique("页"), cid);
        string list = Get(Admin);
        Assert.Equal(20, Regex.Matches(list, "name=\"YX_CH\"").Count);
        Assert.DoesNotContain(oldest, list);
        // The href is HTML-encoded and starts with a slash, so it is decoded and trimmed to
        // resolve against Site's base address.
        string next = WebUtility.HtmlDecode(Regex.Match(list, "id=\"next\" href=\"/([^\"]+)\"").Groups[1].Value);
        Assert.Contains(oldest, Get(next));
        // Posting the list's own hidden fields with __EVENTTARGET iPage acts as choosing page 2 in
        // the drop-down.
        string second = PostBack(Admin, list, "__EVENTTARGET", "iPage", "iPage", "2");
        Assert.Contains("当前页：第2/", second);
        Assert.Contains(oldest, second);
    }

    [Fact]
    public void SearchByWordStateAndCategory()
    {
        string one = LeafClass(), two = LeafClass(), word = Unique("词");
        AddArticle(word + "甲", one, "CH14", "on");
        AddArticle(word + "乙", one);
        AddArticle(word + "丙", two);
        // Per the assertions, stat 1 matches all states, stat 2 only recommended articles, and
        // classroot 0 every category.
        string Search(string stat, string cid) => Post(Admin, "sj", word, "stat", stat, "classroot", cid, "Button3", "搜索");
        Assert.Equal(3, Regex.Matches(Search("1", "0"), ">" + word).Count);
        Assert.Equal(new[] { word + "甲" }, Regex.Matches(Search("2", "0"), ">(" + word + ".)").Select(m => m.Groups[1].Value));
        Assert.Equal(new[] { word + "丙" }, Regex.Matches(Search("1", two), ">(" + word + ".)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void BatchActionsChangeJustTheTickedArticles()
    {
        string cid = LeafClass(), ticked = Unique("选中"), other = Unique("其他");
        AddArticle(ticked, cid);
        AddArticle(other, cid);
        string id = Row(Get(Admin), ticked).Groups[1].Value, page = Row(Get(Admin), ticked).Groups[2].Value;
        // Each tuple is an action that sets a mark, one that clears it, and the mark: red means
        // set, #cccccc not set.
        foreach (var (on, off, mark) in new[] { ("0", "10", "审"), ("4", "5", "荐"), ("2", "3", "验"), ("6", "7", "热") })
        {
            Assert.Contains("操作成功", Batch(on, id));
            string list = Get(Admin);
            Assert.Contains("color:red'>" + mark, Row(list, ticked).Value);
            Assert.Contains("color:#cccccc'>" + mark, Row(list, other).Value);
            Batch(off, id);
            Assert.Contains("color:#cccccc'>" + mark, Row(Get(Admin), ticked).Value);
        }
        // With no box ticked the batch is refused.
        Assert.Contains("请选择项", Post(Admin, "DropDownList1", "0", "Button2", "执行"));
        Batch("1", id);
        Assert.DoesNotContain(ticked, Get(Admin));
        Assert.Contains(other, Get(Admin));
        Assert.Equal(HttpStatusCode.NotFound, Status(page));
    }

    [Fact]
    public void BatchAuditsAllThenDeletesAllOfTheChannel()
    {
        string cid = LeafClass(), title = Unique("全部");
        AddArticle(title, cid);
        string id = Row(Get(Admin), title).Groups[1].Value, page = Row(Get(Admin), title).Groups[2].Value;
        // Action 9 audits every article of channel 1 and action 8 deletes them all, including
        // other tests' articles.
        Batch("9", id);
        Assert.DoesNotContain("name=\"YX_CH\"", Get(Admin + "&YX_fla=1"));
        Batch("8", id);
        Assert.DoesNotContain("name=\"YX_CH\"", Get(Admin));
        Assert.Equal(HttpStatusCode.NotFound, Status(page));
    }

    [Fact]
    public void DeleteLinkRemovesTheArticleAndItsPage()
    {
        string title = Unique("删除");
        AddArticle(title, LeafClass());
        Match row = Row(Get(Admin), title);
        Assert.Equal(HttpStatusCode.OK, Status(row.Groups[2].Value));
        Assert.DoesNotContain(title, Get("YX_News.aspx?YX_FS=Del&YX_MID=" + row.Groups[1].Value + "&ChannelID=1"));
        Assert.Equal(HttpStatusCode.NotFound, Status(row.Groups[2].Value));
    }

    [Fact]
    public void EditShowsTheArticleAndRegeneratesItsPage()
    {
        string cid = LeafClass(), title = Unique("原标题"), changed = Unique("新标题");
        // SQLite's autoincrement never reuses the highest id, so the article added next gets an id
        // above 40000.
        Sql("insert into YX_CmsArticle (YX_ID) values (40000); delete from YX_CmsArticle where YX_ID=40000"); // ids past 32767
        AddArticle(title, cid, "CH15", "on", "CheckBox1", "on");
        Match row = Row(Get(Admin), title);
        string url = "EditNews.aspx?YX_MID=" + row.Groups[1].Value + "&ChannelID=1", form = Get(url);
        Assert.Contains("value=\"" + title + "\"", form);
        Assert.Contains("<option value=\"" + cid + "\" selected>", form);
        Assert.Contains("name=\"CH15\" checked", form);
        Assert.DoesNotContain("name=\"CH14\" checked", form);
        Thread.Sleep(1100);
        // Reposts the edit form's own hidden fields. CH14 is left out, so the article is not
        // recommended.
        Assert.Contains("操作成功", PostBack(url, form, "CH2", changed, "classroot", cid, "CH15", "on", "CheckBox1", "on", "imgUrl", "", "FreeTextBox1", "新正文", "Button1", "修改"));
        // The old page is gone and the edited article's page is found through a fresh list row.
        Assert.Equal(HttpStatusCode.NotFound, Status(row.Groups[2].Value));
        string page = Get(Row(Get(Admin), changed).Groups[2].Value);
        Assert.Contains("<h1>" + changed + "</h1>", page);
        Assert.Contains("新正文", page);
    }
}
