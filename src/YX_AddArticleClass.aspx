<%@ Page Language="C#" AutoEventWireup="true" CodeFile="YX_AddArticleClass.aspx.cs" Inherits="Admin_channel_YX_AddArticleClass" %>
<%@ Register TagPrefix="YX" Namespace="DrabeTra" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form id="form1" runat="server">
<p><a href="YX_AddArticleClass.aspx?ChannelID=<%= Request["ChannelID"] %>">添加分类</a> | <a href="YX_AddArticleClass.aspx?YX_SF=Manage&ChannelID=<%= Request["ChannelID"] %>">分类管理</a></p>
<asp:Panel ID="Panel1" runat="server">
<table>
<tr><td>分类名称：</td><td><asp:TextBox ID="ClassName" runat="server" /></td></tr>
<tr><td>关键字：</td><td><asp:TextBox ID="Keys_Words" runat="server" /></td></tr>
<tr><td>分类说明：</td><td><textarea name="content1" rows="4" cols="40"></textarea></td></tr>
<tr><td>单页：</td><td><asp:CheckBox ID="CheckBox1" runat="server" Text="单页" /></td></tr>
<tr><td>所属分类：</td><td><YX:ArticleClassSelect ID="news" runat="server" />（不选为一级分类）</td></tr>
<tr><td></td><td><asp:HiddenField ID="HiddenField1" runat="server" /><asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" /></td></tr>
</table>
</asp:Panel>
<asp:Panel ID="Panel2" runat="server">
<asp:DataGrid ID="dg1" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="分类名称"><ItemTemplate><%# Str_Class(Convert.ToInt32(Eval("YX_ID"))) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="类型"><ItemTemplate><%# ShowPage(Convert.ToInt32(Eval("YX_PageType"))) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="YX_AddArticleClass.aspx?YX_SF=Del&YX_MID=<%# Eval("YX_ID") %>&ChannelID=<%# Request["ChannelID"] %>" onclick="return confirm('确定删除吗？')">删除</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</asp:Panel>
</form>
</body>
</html>
