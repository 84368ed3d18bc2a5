/*
 * Lists stored link entries one page at a time and deletes a batch of them by ID. Page_Load
 * renders the requested page first. When a delID list is present, it then deletes those rows,
 * regenerates the link output and redirects back to the same page, so the list the browser ends up
 * showing reflects the deletion.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;


namespace Ralnelia.CMS
{
    public partial class admin_Info_ALinkShow : System.Web.UI.Page
    {
        protected HtmlGenericControl show_content;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {//防止在iframe外执行
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();
            int Page = 1;
            if (Request["Page"] != null)
            {
                Page = System.Convert.ToInt32(Request["Page"].ToString());
            }
            show_content.InnerHtml = Ralnelia_Info.ALinkList(Page);

            // Only digits separated by commas, with optional spaces, pass this check, for example
            // "3, 7,12". Any other value skips the delete entirely.
            if (Request["delID"] != null && Regex.IsMatch(Request["delID"].ToString(), @"^\s*\d+(\s*,\s*\d+)*\s*$"))
            {
                Ralnelia_SqlHelper.ExecuteNonQuery("delete from [Ralnelia_ALinks] where [LinkID] in (" + Request["delID"].ToString() + ")");
                Ralnelia_Html.creat_alinks();//生成JS文件
                Response.Redirect("ALinkShow.aspx?page=" + Page);
            }
        }
    }
}
