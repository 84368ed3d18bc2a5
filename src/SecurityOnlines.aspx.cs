/*
 * Checks whether the admin named in the "Admin" cookie still has a current online record and
 * replies with a bare status code. An "id" parameter is required first. Then the cookie's stored
 * session ID must equal the live session ID. A Ralnelia_Online row must match that name and
 * session, and its UpdateTime must be close enough to now. The codes are 20001 for no cookie,
 * 20002 for a session mismatch, 20003 for no row and 20004 for a stale row; nothing is written
 * when every check passes. SecurityUpdate refreshes the UpdateTime read here.
 */
using System;
using System.Security.Cryptography;
using Ralnelia.CMS;
using System.Data.SqlClient;

/// <summary>
/// 检查是否有在线
/// </summary>
public partial class admin_SecurityOnlines : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_Version.Copyright();  //程序版权和程序发行号检验

        if (Request["id"] == null)
        {
            Response.Write("<script type=\"text/javascript\">alert(\"对不起，此网页不能在这里打开，请登录后台操作。\");window.location.href=\"Default.aspx\";</script>");
            Response.End();
        }
        if (Request.Cookies["Admin"] == null)
        {
            Response.Write("20001");
            Response.End();
            return;
        }
        else
        {
            // string.Compare returns 0 only when the two values are equal, so a cookie written
            // under any other session yields 20002.
            if (string.Compare(Session.SessionID, Request.Cookies["Admin"]["loginSessionID"].ToString()) != 0)
            {
                Response.Write("20002");
                Response.End();
            }
        }
        SqlDataReader dr = Ralnelia_SqlHelper.ExecuteReader("SELECT * FROM [Ralnelia_Online] where [AdminName]='" + Request.Cookies["Admin"]["loginAdminName"].ToString().Replace("'", "''") + "' and [OSessionID]='" + Request.Cookies["Admin"]["loginSessionID"].ToString().Replace("'", "''") + "'");
        if (!dr.Read())
        {
            dr.Close();
            Response.Write("20003");
            Response.End();
        }
        else
        {
            // Math.Abs makes the gap non-negative whichever time is later.
            int differ = Math.Abs(Ralnelia_Function.TimeDiffer(DateTime.Now, (DateTime)dr["UpdateTime"]));
            // The limit is exclusive: a difference of exactly 3155 still passes, while 3156 gives
            // 20004.
            if (differ > 3155)
            {
                Response.Write("20004");
            }
        }
        dr.Close(); dr.Dispose();


    }
}
