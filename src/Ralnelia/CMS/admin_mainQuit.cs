/*
 * Logs the administrator out by expiring the Admin and SecurityID cookies, removing SecurityID
 * from session and redirecting to Default.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Ralnelia.CMS
{
public class admin_mainQuit : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["Admin"] != null)
        {
            // An Expires time in the past tells the browser to drop the cookie; checking
            // Request.Cookies first matters because the Response.Cookies indexer would otherwise
            // create and send a new cookie.
            Response.Cookies["Admin"].Expires = System.DateTime.Now.AddDays(-88);
        }
        if (Request.Cookies["SecurityID"] != null)
        {
            Response.Cookies["SecurityID"].Expires = System.DateTime.Now.AddDays(-88);
        }
        Session.Remove("SecurityID");

        Response.Redirect("Default.aspx");
    }
}
}
