<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralnelia.CMS.admin_mainHome" %>
