/*
 * Checks that the caller's sUrl contains "main.aspx?id=" followed by the SecurityID cookie value.
 * It writes 30001 when that text is not found, 30002 when the cookie is missing or sUrl is absent
 * (calling ToString on null throws, and the catch handles it), and nothing otherwise.
 */
using System;
using System.Security.Cryptography;
using Ralnelia.CMS;
using System.Data.SqlClient;

/// <summary>
/// 检查URL安全
/// </summary>
public partial class admin_SecurityURL : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_Version.Copyright();  //程序版权和程序发行号检验

        if (Request["id"] == null)
        {
            Response.Write("<script type=\"text/javascript\">alert(\"对不起，此网页不能在这里打开，请登录后台操作。\");window.location.href=\"Default.aspx\";</script>");
            Response.End();
        }


        try
        {
            string ssUrl = Request["sUrl"].ToString();
            if (Request.Cookies["SecurityID"] != null)
            {
                string thisUrl = "main.aspx?id=" + Request.Cookies["SecurityID"].Value.ToString();
                // A result of 0 is rejected too, so the match needs at least one character before
                // it: sUrl "main.aspx?id=5" with cookie "5" gives 30001.
                if (ssUrl.LastIndexOf(thisUrl) < 1)
                {
                    Response.Write("30001");
                }
            }
            else
            {
                Response.Write("30002");
            }
        }
        catch
        {
            Response.Write("30002");
        }
    }
}
