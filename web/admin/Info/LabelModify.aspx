<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Info_LabelModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改标签</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div class="ptitle">修改标签<a href="LabelShow.aspx">返回上一级▲</a></div>
<table class="tform">
<tr><td>名称：</td><td><asp:TextBox ID="LabelTitle" runat="server" MaxLength="50"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="LabelTitle" Display="Dynamic" ErrorMessage="请输入名称"></asp:RequiredFieldValidator></td></tr>
<tr><td>标签：</td><td>{label_<asp:TextBox ID="LabelName" runat="server" MaxLength="50"></asp:TextBox>}
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="LabelName" Display="Dynamic" ErrorMessage="请输入标签"></asp:RequiredFieldValidator>
<asp:Label ID="Label1" runat="server" ForeColor="Red"></asp:Label></td></tr>
<tr><td>内容：</td><td><asp:TextBox ID="LabelContent" runat="server" TextMode="MultiLine" Rows="12" Columns="80"></asp:TextBox></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
