<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Info_TemplateModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改模板</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<link href="../tcode/codemirror.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div class="ptitle">修改模板<a href="TemplateShow.aspx">返回上一级▲</a></div>
<table class="tform">
<tr><td>模板路径：</td><td><asp:TextBox ID="TemplatePath" runat="server" Columns="50"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TemplatePath" Display="Dynamic" ErrorMessage="请输入模板路径"></asp:RequiredFieldValidator>
<asp:Label ID="Label1" runat="server" ForeColor="Red"></asp:Label> 如 /Template/news.html（.html 或 .css）</td></tr>
<tr><td>模板内容：</td><td><asp:TextBox ID="TemplateContent" runat="server" TextMode="MultiLine" Rows="24" Columns="100"></asp:TextBox></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /></td></tr>
</table>
<div id="scode" runat="server"></div>
</form>
</body>
</html>
