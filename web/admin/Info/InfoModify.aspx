<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_Info_InfoModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改信息</title>
<link href="../skin/syscss.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../skin/sysifrm.js"></script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<div id="pTitle" runat="server" class="ptitle"></div>
<table class="tform">
<tr><td>标题：</td><td><asp:TextBox ID="Title" runat="server" MaxLength="100" Columns="60"></asp:TextBox>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="Title" Display="Dynamic" ErrorMessage="请输入标题"></asp:RequiredFieldValidator></td></tr>
<tr><td>标题颜色：</td><td><input type="hidden" id="iFontColor" runat="server" /><input type="text" id="tFontColor" size="8" maxlength="7" onchange="document.getElementById('iFontColor').value=this.value;" /> 如 #ff0000，留空为默认颜色
<script type="text/javascript">document.getElementById("tFontColor").value=document.getElementById("iFontColor").value;</script></td></tr>
<tr><td>静态页别名：</td><td><asp:TextBox ID="VisitFile" runat="server" MaxLength="50"></asp:TextBox>
<asp:Label ID="Label1" runat="server" ForeColor="Red"></asp:Label> 字母、数字、_和-，留空时用信息编号</td></tr>
<tr><td>内容：</td><td><asp:TextBox ID="Content" runat="server" TextMode="MultiLine" Rows="16" Columns="100"></asp:TextBox></td></tr>
<tr><td>配图：</td><td><asp:FileUpload ID="FileUpload1" runat="server" /> <span id="xispic" runat="server"></span><asp:Label ID="OldInfoPic" runat="server" Visible="false"></asp:Label></td></tr>
<tr><td>导读：</td><td><asp:TextBox ID="Intro" runat="server" TextMode="MultiLine" Rows="4" Columns="100"></asp:TextBox></td></tr>
<tr class="tauto" runat="server" id="iAutoIntro"><td>&nbsp;</td><td>留空时从内容中自动提取</td></tr>
<tr><td>关键词：</td><td><asp:TextBox ID="Keywords" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr class="tauto" runat="server" id="iAutoWords"><td>&nbsp;</td><td>留空时从内容中按关键词库自动提取</td></tr>
<tr><td>描述：</td><td><asp:TextBox ID="Description" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr class="tauto" runat="server" id="iAutoDes"><td>&nbsp;</td><td>留空时采用导读</td></tr>
<tr><td>作者：</td><td><asp:TextBox ID="Author" runat="server" MaxLength="50"></asp:TextBox></td></tr>
<tr><td>来源：</td><td><asp:TextBox ID="CopyFrom" runat="server" MaxLength="50"></asp:TextBox></td></tr>
<tr><td>发布时间：</td><td><asp:TextBox ID="PubTime" runat="server" MaxLength="30"></asp:TextBox></td></tr>
<tr><td>&nbsp;</td><td><asp:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
