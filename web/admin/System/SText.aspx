<%@ Page Language="C#" AutoEventWireup="true" Inherits="admin_System_SText" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>词库</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div id="iTitle" runat="server" class="ptitle"></div>
<table class="tform">
<tr><td>词语（用|分隔）：</td><td><asp:TextBox ID="TextBox1" runat="server" TextMode="MultiLine" Rows="12" Columns="80"></asp:TextBox></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
