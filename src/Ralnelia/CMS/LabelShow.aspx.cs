/*
 * Shows the label list and deletes the labels whose IDs come in the delID request value. It then
 * redirects to itself, so the list is rendered again without the action parameter.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
 


namespace Ralnelia.CMS
{
    public class admin_Info_LabelShow : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl show_content;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();
            // The list is rendered before the delete; the redirect after the delete causes the
            // updated list to be shown.
            show_content.InnerHtml = Ralnelia_Info.LabelList();

            if (Request["delID"] != null)
            {
                string sqlstr = "delete from [Ralnelia_Label] where [LabelID]  in (" + ToIdList(Request["delID"].ToString()) + ")";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr);
                Response.Redirect("LabelShow.aspx");
            }

        }

        /// <summary>
        /// Same parsing as in InfoShow: "2,a,9" becomes "2,9", and input with no valid number gives
        /// "0".
        /// </summary>
        private static string ToIdList(string ids)
        {
            string result = "";
            foreach (string item in ids.Split(','))
            {
                int id;
                if (int.TryParse(item.Trim(), out id))
                {
                    result = result + (result.Length > 0 ? "," : "") + id;
                }
            }
            return result.Length > 0 ? result : "0";
        }
    }
}
