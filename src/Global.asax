<%@ Application Language="C#" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        Application["http"] = "新闻网管理后台";
    }
</script>
