/*
 * Accepts a serial number from a form and passes it to Ralnelia_SN.SNCreate only if it contains a
 * hyphen and is exactly 71 characters long. Otherwise an alert sends the browser back to key.aspx.
 * Page_Load is empty.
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
public class admin_key : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.TextBox SN;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string sn = SN.Text.ToString();
        // Both checks show the same message, so the user is not told which rule failed;
        // Response.End stops the request after the alert.
        if (sn.IndexOf("-") < 0)
        {
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n序列号不正确！\\n');window.location.href='key.aspx';</script>");
            Response.End();
            return;
        }
        if (sn.Length != 71)
        {
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n序列号不正确！\\n');window.location.href='key.aspx';</script>");
            Response.End();
            return;
        }
        // SNCreate receives the raw text without trimming, so leading or trailing spaces count
        // toward the 71 characters.
        Ralnelia_SN.SNCreate(sn);

        Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，网站序列号更新成功！\\n');window.location.href='Default.aspx';</script>");
    }
}
}
