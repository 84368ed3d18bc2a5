<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_key" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>网站序列号</title>
<link href="skin/syscss.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<table class="tform tlogin">
<tr><td colspan="2" class="stitle">网站序列号</td></tr>
<tr><td>序列号：</td><td><asp:TextBox ID="SN" runat="server" MaxLength="71" Columns="75"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="SN" Display="Dynamic" ErrorMessage="请输入序列号"></asp:RequiredFieldValidator>
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="SN" Display="Dynamic" ErrorMessage="序列号格式不正确" ValidationExpression="([0-9A-Fa-f]{8}-){7}[0-9A-Fa-f]{8}"></asp:RegularExpressionValidator></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /> <a href="Default.aspx">返回登录</a></td></tr>
</table>
</form>
</body>
</html>
