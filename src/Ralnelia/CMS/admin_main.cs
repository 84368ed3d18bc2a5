using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace Ralnelia.CMS
{
public class admin_main : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{


    protected void Page_Load(object sender, EventArgs e)
    {
        // The frame page uses security_main; the pages inside it use security_ifrm.
        Ralnelia_System.security_main();
        Ralnelia_Version.Copyright();

        if (this.IsPostBack == false)
        {
            // Written only on first load.
            Response.Write(Ralnelia_Version.SysMain());
        }
    }
}
}
