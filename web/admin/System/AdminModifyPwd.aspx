<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_mainModifyPwd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改密码</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div class="ptitle">修改密码</div>
<table class="tform">
<tr><td>旧密码：</td><td><asp:TextBox ID="oldAdminPass" runat="server" TextMode="Password"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="oldAdminPass" Display="Dynamic" ErrorMessage="请输入旧密码"></asp:RequiredFieldValidator>
<asp:Label ID="Label1" runat="server" ForeColor="Red"></asp:Label></td></tr>
<tr><td>新密码：</td><td><asp:TextBox ID="AdminPass1" runat="server" TextMode="Password"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="AdminPass1" Display="Dynamic" ErrorMessage="请输入新密码"></asp:RequiredFieldValidator></td></tr>
<tr><td>重复新密码：</td><td><asp:TextBox ID="AdminPass2" runat="server" TextMode="Password"></asp:TextBox>
<asp:CompareValidator ID="CompareValidator1" runat="server" ControlToCompare="AdminPass1" ControlToValidate="AdminPass2" Display="Dynamic" ErrorMessage="两次输入的密码不一致"></asp:CompareValidator></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="修 改" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
