<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" CodeFile="YX_News.aspx.cs" Inherits="Admin_channel_YX_News" %>
<%@ Register TagPrefix="YX" Namespace="DrabeTra" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBox" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form id="form1" runat="server">
<p><asp:HyperLink ID="HyperLink1" runat="server" Text="文章管理" /> | <asp:HyperLink ID="HyperLink2" runat="server" Text="添加文章" /></p>
<asp:Panel ID="Panel1" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox ID="CH2" runat="server" Columns="60" /></td></tr>
<tr><td>分类：</td><td><YX:ArticleClassSelect ID="news" runat="server" /></td></tr>
<tr><td>属性：</td><td><asp:CheckBox ID="CH14" runat="server" Text="推荐" /> <asp:CheckBox ID="CH16" runat="server" Text="验证" /> <asp:CheckBox ID="CH15" runat="server" Text="热门" /></td></tr>
<tr><td>图片地址：</td><td><input type="text" id="imgUrl" runat="server" /> <asp:CheckBox ID="Checkbox2" runat="server" Text="显示图片" /></td></tr>
<tr><td>审核：</td><td><asp:CheckBox ID="CheckBox1" runat="server" Text="已审核" /></td></tr>
<tr><td>内容：</td><td><FTB:FreeTextBox ID="FreeTextBox1" runat="server" /></td></tr>
<tr><td></td><td><asp:HiddenField ID="HiddenField1" runat="server" /><asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" /></td></tr>
</table>
</asp:Panel>
<asp:Panel ID="Panel2" runat="server">
<p>标题：<asp:TextBox ID="sj" runat="server" />
<select id="stat" runat="server"><option value="1">全部</option><option value="2">推荐</option><option value="3">验证</option><option value="4">热门</option><option value="5">已审核</option></select>
<YX:ArticleClassSelect ID="news2" runat="server" /> <asp:Button ID="Button3" runat="server" Text="搜索" OnClick="Button3_Click" /></p>
<asp:DataGrid ID="dg1" runat="server" AutoGenerateColumns="false" OnItemDataBound="dg1_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="YX_CH" value="<%# Eval("YX_ID") %>" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="标题"><ItemTemplate><a href="<%# Ret_url(Convert.ToInt32(Eval("YX_ID")), Eval("YX_Addtime").ToString()) %>" target="_blank"><%# Eval("YX_NewsTitle") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="分类"><ItemTemplate><%# Ret_name(Convert.ToInt32(Eval("YX_NewsClass"))) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="属性"><ItemTemplate><%# Ret_stat(Convert.ToInt32(Eval("YX_Stat1")), "荐") + Ret_stat(Convert.ToInt32(Eval("YX_Stat2")), "验") + Ret_stat(Convert.ToInt32(Eval("YX_Stat3")), "热") + Ret_stat(Convert.ToInt32(Eval("YX_NewsSH")), "审") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="EditNews.aspx?YX_MID=<%# Eval("YX_ID") %>&ChannelID=<%# Eval("YX_ChannelID") %>">修改</a> <a href="YX_News.aspx?YX_FS=Del&YX_MID=<%# Eval("YX_ID") %>&ChannelID=<%# Eval("YX_ChannelID") %>" onclick="return confirm('确定删除吗？')">删除</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:Label ID="Label1" runat="server" /> <asp:Label ID="Label2" runat="server" />
<asp:HyperLink ID="start" runat="server" Text="首页" /> <asp:HyperLink ID="prev" runat="server" Text="上一页" /> <asp:HyperLink ID="next" runat="server" Text="下一页" /> <asp:HyperLink ID="max" runat="server" Text="尾页" />
<asp:DropDownList ID="iPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="sic" /></p>
<p><asp:DropDownList ID="DropDownList1" runat="server">
<asp:ListItem Value="0">审核</asp:ListItem><asp:ListItem Value="10">取消审核</asp:ListItem>
<asp:ListItem Value="4">推荐</asp:ListItem><asp:ListItem Value="5">取消推荐</asp:ListItem>
<asp:ListItem Value="2">验证</asp:ListItem><asp:ListItem Value="3">取消验证</asp:ListItem>
<asp:ListItem Value="6">热门</asp:ListItem><asp:ListItem Value="7">取消热门</asp:ListItem>
<asp:ListItem Value="1">删除所选</asp:ListItem><asp:ListItem Value="8">删除全部</asp:ListItem><asp:ListItem Value="9">全部审核</asp:ListItem>
</asp:DropDownList> <asp:Button ID="Button2" runat="server" Text="执行" OnClick="Button2_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
