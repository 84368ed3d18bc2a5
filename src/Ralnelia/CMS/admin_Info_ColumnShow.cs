/*
 * Lists columns and handles two query-string actions. delID deletes a column and then calls
 * gHtmlAll. SortStatus together with ColumnID calls ColumnSort. Both actions end with a redirect
 * back to ColumnShow.aspx.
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
public class admin_Info_ColumnShow : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl show_content;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_System.security_ifrm();
        
        Ralnelia_Version.Copyright();

        // The list is built before the actions run; both actions redirect, so the page shown
        // afterwards is rebuilt with the change.
        show_content.InnerHtml = Ralnelia_Info.ColumnList();
        if (Request["delID"] != null)
        {
            // Convert.ToInt32 throws on a non-numeric delID, so only a numeric value reaches
            // ColumnDel.
            Ralnelia_Info.ColumnDel(Convert.ToInt32(Request["delID"].ToString()));
            Ralnelia_Html.gHtmlAll("ColumnShow.aspx");
            // Redirect ends the request, so when delID is present the sort branch below does not
            // run.
            Response.Redirect("ColumnShow.aspx");
        }



        //显示排序
        if (Request["SortStatus"] != null)
        {
            // Requires ColumnID in the request whenever SortStatus is present; without it,
            // Request["ColumnID"] is null and the ToString call throws.
            Ralnelia_Info.ColumnSort(Convert.ToInt32(Request["ColumnID"].ToString()), Convert.ToInt32(Request["SortStatus"].ToString()));
            Response.Redirect("ColumnShow.aspx");
        }
    }
}
}
