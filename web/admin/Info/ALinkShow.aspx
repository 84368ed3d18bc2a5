<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Info_ALinkShow" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>外链管理</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div class="ptitle">外链管理<a href="ALinkAdd.aspx"><strong>+</strong>添加外链</a></div>
<div id="show_content" runat="server"></div>
</form>
</body>
</html>
