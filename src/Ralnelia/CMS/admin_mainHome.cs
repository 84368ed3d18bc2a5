/*
 * Runs security_ifrm and then writes the string returned by Ralnelia_Version.SysHome to the
 * response on every request, postbacks included.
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
public class admin_mainHome : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_System.security_ifrm();
        Response.Write(Ralnelia_Version.SysHome());
    }
}
}
