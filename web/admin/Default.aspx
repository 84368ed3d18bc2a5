<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Default" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>后台登录</title>
<link href="skin/syscss.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<table class="tform tlogin">
<tr><td colspan="2" class="stitle">后台登录</td></tr>
<tr><td>登录邮箱：</td><td><asp:TextBox ID="AdminName" runat="server" MaxLength="80"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="AdminName" Display="Dynamic" ErrorMessage="请输入登录邮箱"></asp:RequiredFieldValidator>
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="AdminName" Display="Dynamic" ErrorMessage="邮箱格式不正确" ValidationExpression="[\w.+-]+@[\w-]+(\.[\w-]+)+"></asp:RegularExpressionValidator>
<asp:Label ID="Label1" runat="server" ForeColor="Red"></asp:Label></td></tr>
<tr><td>密码：</td><td><asp:TextBox ID="AdminPass" runat="server" TextMode="Password" MaxLength="32"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="AdminPass" Display="Dynamic" ErrorMessage="请输入密码"></asp:RequiredFieldValidator>
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="AdminPass" Display="Dynamic" ErrorMessage="密码为6-32个字符" ValidationExpression=".{6,32}"></asp:RegularExpressionValidator>
<asp:Label ID="Label2" runat="server" ForeColor="Red"></asp:Label></td></tr>
<tr><td>&nbsp;</td><td><asp:CheckBox ID="CheckBox1" runat="server" Text="记住登录邮箱" /></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="登 录" OnClick="Button1_Click" /></td></tr>
</table>
<div id="sn_prompt" runat="server" class="tlogin"></div>
</form>
</body>
</html>
