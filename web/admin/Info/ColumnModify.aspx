<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Info_ColumnModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改栏目</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div class="ptitle">修改栏目<a href="ColumnShow.aspx">返回上一级▲</a></div>
<table class="tform">
<tr><td>栏目类型：</td><td><asp:DropDownList ID="ColumnType" runat="server">
<asp:ListItem Value="2">列表栏目</asp:ListItem>
<asp:ListItem Value="3">单页栏目</asp:ListItem>
<asp:ListItem Value="1">隐藏栏目（归类下级栏目，链接到第一个下级栏目）</asp:ListItem>
</asp:DropDownList><asp:Label ID="OldParentID" runat="server" Visible="false"></asp:Label></td></tr>
<tr><td>上级栏目：</td><td id="sParentID" runat="server"></td></tr>
<tr><td>栏目名称：</td><td><asp:TextBox ID="ColumnName" runat="server" MaxLength="50"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ColumnName" Display="Dynamic" ErrorMessage="请输入栏目名称"></asp:RequiredFieldValidator>
<asp:Label ID="Label1" runat="server" ForeColor="Red"></asp:Label></td></tr>
<tr><td>栏目目录：</td><td><asp:TextBox ID="ColumnDir" runat="server" MaxLength="50"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ColumnDir" Display="Dynamic" ErrorMessage="请输入栏目目录"></asp:RequiredFieldValidator>
<asp:Label ID="Label2" runat="server" ForeColor="Red"></asp:Label> 字母、数字、_和-</td></tr>
<tr><td>栏目模板：</td><td id="sColumnTemplate" runat="server"></td></tr>
<tr><td>内容模板：</td><td id="sInfoTemplate" runat="server"></td></tr>
<tr><td>关键词：</td><td><asp:TextBox ID="Keywords" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr><td>描述：</td><td><asp:TextBox ID="Description" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
