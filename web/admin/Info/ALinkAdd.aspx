<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Info_ALinkAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加外链</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div class="ptitle">添加外链<a href="ALinkShow.aspx">返回上一级▲</a></div>
<table class="tform">
<tr><td>名称：</td><td><asp:TextBox ID="LinkName" runat="server" MaxLength="80"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="LinkName" Display="Dynamic" ErrorMessage="请输入名称"></asp:RequiredFieldValidator>
<asp:Label ID="Label1" runat="server" ForeColor="Red"></asp:Label></td></tr>
<tr><td>描述：</td><td><asp:TextBox ID="LinkDes" runat="server" MaxLength="200" Columns="60"></asp:TextBox></td></tr>
<tr><td>网址：</td><td><asp:TextBox ID="LinkUrl" runat="server" MaxLength="120" Columns="60"></asp:TextBox></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
