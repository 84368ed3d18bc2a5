<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.common_ViewCount" %>
