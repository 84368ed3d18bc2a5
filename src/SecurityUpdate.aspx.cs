/*
 * Stamps the current server time into UpdateTime of the Ralnelia_Online row matching the Admin
 * cookie's name and session ID; this is the value SecurityOnlines measures against. Without the
 * cookie it does nothing and writes nothing.
 */
using System;
using System.Security.Cryptography;
using Ralnelia.CMS;
using System.Data.SqlClient;

/// <summary>
/// 更新在线时间
/// </summary>
public partial class admin_SecurityUpdate : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_Version.Copyright();  //程序版权和程序发行号检验

        if (Request["id"] == null)
        {
            Response.Write("<script type=\"text/javascript\">alert(\"对不起，此网页不能在这里打开，请登录后台操作。\");window.location.href=\"Default.aspx\";</script>");
            Response.End();
        }

        if (Request.Cookies["Admin"] != null)
        {
            // DateTime.Now is turned into text using the server's current culture format, so the
            // database must be able to parse that format.
            Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Online] set [UpdateTime]='" + DateTime.Now + "'  where  [AdminName]='" + Request.Cookies["Admin"]["loginAdminName"].ToString().Replace("'", "''") + "' and  [OSessionID]='" + Request.Cookies["Admin"]["loginSessionID"].ToString().Replace("'", "''") + "'");
        }

    }
}
