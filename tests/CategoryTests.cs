/*
 * xUnit tests for YX_AddArticleClass.aspx that add uniquely named categories through
 * Site.AddClass, then read the Manage list. They check tree order, indentation by depth, page
 * type, duplicate-name refusal and deletion rules.
 */
using Xunit;
using static Site;

public class CategoryTests
{
    static string Manage() => Get("YX_AddArticleClass.aspx?YX_SF=Manage&ChannelID=1");

    [Fact]
    public void AddedCategoriesAreListedInTreeOrderWithTheirTypes()
    {
        string news = Unique("国内新闻"), city = Unique("北京"), sport = Unique("体育");
        Assert.Contains("操作成功", AddClass(news));
        AddClass(city, ClassId(news));
        // CheckBox1 on makes this category show as 单页 rather than 分类型.
        Post("YX_AddArticleClass.aspx?ChannelID=1", "ClassName", sport, "CheckBox1", "on", "classroot", "0", "HiddenField1", "1", "Button1", "添加");
        string list = Manage();
        // Newlines are removed so the pattern can span rows. Six &nbsp; and ├ mark the depth-1
        // child.
        Assert.Matches("<b>" + news + "</b>.*分类型.*&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;├" + city + ".*分类型.*<b>" + sport + "</b>.*单页", list.Replace("\n", ""));
    }

    [Fact]
    public void SubCategoryGoesAfterItsParentsDescendants()
    {
        string top = Unique("顶"), a = Unique("甲"), a1 = Unique("甲一"), b = Unique("乙"), next = Unique("后");
        AddClass(top);
        // The second root is added before top's children, yet it must still list after all of
        // them.
        AddClass(next);
        AddClass(a, ClassId(top));
        AddClass(a1, ClassId(a));
        AddClass(b, ClassId(top));
        string list = Manage();
        int[] at = { list.IndexOf(top + "<"), list.IndexOf(a + "<"), list.IndexOf(a1 + "<"), list.IndexOf(b + "<"), list.IndexOf(next + "<") };
        Assert.All(at, i => Assert.True(i > 0));
        Assert.Equal(at.OrderBy(i => i), at);
        // A depth-2 category is indented by nine &nbsp;.
        Assert.Contains("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;├" + a1, list);
    }

    [Fact]
    public void DuplicateNameIsRefused()
    {
        string name = Unique("重复");
        AddClass(name);
        Assert.Contains("该分类名称已经存在", AddClass(name));
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Manage(), name));
    }

    [Fact]
    public void DeleteRefusesACategoryWithChildrenThenRelinksTheTree()
    {
        string parent = Unique("父"), child = Unique("子"), after = Unique("又");
        AddClass(parent);
        AddClass(child, ClassId(parent));
        string parentId = ClassId(parent), article = Unique("文章");
        // The article sits in the child, so deleting the child also removes it from the article
        // list.
        ArticleTests.AddArticle(article, ClassId(child));
        Assert.Contains("不能删除该栏目", Get("YX_AddArticleClass.aspx?YX_SF=Del&YX_MID=" + parentId + "&ChannelID=1"));
        Assert.Contains(parent, Manage());

        Assert.DoesNotContain(child, Get("YX_AddArticleClass.aspx?YX_SF=Del&YX_MID=" + ClassId(child) + "&ChannelID=1"));
        Assert.DoesNotContain(article, Get(ArticleTests.Admin));
        string list = Get("YX_AddArticleClass.aspx?YX_SF=Del&YX_MID=" + parentId + "&ChannelID=1");
        Assert.DoesNotContain(parent, list);
        AddClass(after);
        // A deleted name can be used again, and its new row sits under the new parent.
        AddClass(child, ClassId(after));
        list = Manage();
        Assert.True(list.IndexOf(after + "<") < list.IndexOf("├" + child));
    }
}
