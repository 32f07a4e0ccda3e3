<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" CodeFile="EditNews.aspx.cs" Inherits="Admin_channel_YX_EditNews" %>
<%@ Register TagPrefix="YX" Namespace="DrabeTra" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBox" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form id="form1" runat="server">
<p><asp:HyperLink ID="HyperLink1" runat="server" Text="文章管理" /> | <asp:HyperLink ID="HyperLink2" runat="server" Text="添加文章" /></p>
<table>
<tr><td>标题：</td><td><asp:TextBox ID="CH2" runat="server" Columns="60" /></td></tr>
<tr><td>分类：</td><td><YX:ArticleClassSelect ID="news" runat="server" /></td></tr>
<tr><td>属性：</td><td><asp:CheckBox ID="CH14" runat="server" Text="推荐" /> <asp:CheckBox ID="CH16" runat="server" Text="验证" /> <asp:CheckBox ID="CH15" runat="server" Text="热门" /></td></tr>
<tr><td>图片地址：</td><td><input type="text" id="imgUrl" runat="server" /> <asp:CheckBox ID="Checkbox2" runat="server" Text="显示图片" /></td></tr>
<tr><td>审核：</td><td><asp:CheckBox ID="CheckBox1" runat="server" Text="已审核" /></td></tr>
<tr><td>内容：</td><td><FTB:FreeTextBox ID="FreeTextBox1" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
