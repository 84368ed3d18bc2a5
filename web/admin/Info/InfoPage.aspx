<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Info_InfoPage" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>单页</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div id="pTitle" runat="server" class="ptitle"></div>
<table class="tform">
<tr><td>标题：</td><td><asp:TextBox ID="Title" runat="server" MaxLength="100" Columns="60"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="Title" Display="Dynamic" ErrorMessage="请输入标题"></asp:RequiredFieldValidator>
<asp:Label ID="InfoID" runat="server" Text="0" Visible="false"></asp:Label></td></tr>
<tr><td>内容：</td><td><asp:TextBox ID="Content" runat="server" TextMode="MultiLine" Rows="16" Columns="100"></asp:TextBox></td></tr>
<tr><td>关键词：</td><td><asp:TextBox ID="Keywords" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr><td>描述：</td><td><asp:TextBox ID="Description" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
