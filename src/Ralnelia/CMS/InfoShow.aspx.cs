/*
 * Lists the information items of one column in the admin area and runs two actions that arrive as
 * request values: setting the IsElite flag on a set of items, or deleting items. Page_Load first
 * checks the admin cookies, then renders the title and the list for the requested page. If an
 * action parameter is present, it runs the SQL and redirects back to the same column and page.
 * ToIdList turns a comma-separated request value into a list of integers for the SQL IN clauses.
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
    public class admin_Info_InfoShow : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl pTitle;
        protected HtmlGenericControl show_content;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();

            int ColumnID = Ralnelia_Function.RequestIsNumber("ColumnID");
            // The title, with the column name and the add link, is built only on the first request
            // and not on postbacks.
            if (!IsPostBack)
            {
                string ColumnName = (string)Ralnelia_SqlHelper.ExecuteScalar("select [ColumnName] from [Ralnelia_Column] where [ColumnID]=" + ColumnID);
                pTitle.InnerHtml = ColumnName + "<a href=\"javascript:igoto();\" onclick=\"javascript:iurl('InfoAdd.aspx?ColumnID=" + ColumnID + "');return false;\"><strong>+</strong>添加信息</a>";
            }

            // Page defaults to 1 when no Page value is sent.
            int page = 1;
            if (Request["Page"] != null)
            {
                page = Convert.ToInt32(Request["Page"].ToString());
            }
            // The list is rendered before any action runs; the redirects below then show the
            // updated data.
            show_content.InnerHtml = Ralnelia_Info.InfoList(ColumnID, page);


            if (Request["IsElite"] != null)
            {
                string sqlstr = "update [Ralnelia_Info] set [IsElite]=" + Convert.ToInt32(Request["IsElite"].ToString()) + " where [InfoID] in (" + ToIdList(Request["InfoID"].ToString()) + ")";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr);
                Response.Redirect("InfoShow.aspx?ColumnID=" + ColumnID + "&page=" + page);
            }

            if (Request["delID"] != null)
            {
                string delIDs = ToIdList(Request["delID"].ToString());
                // The column is read before the delete because the rows are gone afterwards;
                // HtmlColumn then rebuilds that column's output.
                int ColumnID2 = Convert.ToInt32(Ralnelia_SqlHelper.ExecuteScalar("select top 1 [ColumnID] from [Ralnelia_Info] where [InfoID] in (" + delIDs + ")"));//已删除时为0
                string sqlstr = "delete from  [Ralnelia_Info] where [InfoID] in (" + delIDs + ")";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr);
                Ralnelia_Html.HtmlColumn(ColumnID2);

                Response.Redirect("InfoShow.aspx?ColumnID=" + ColumnID + "&page=" + page);
            }



        }

        /// <summary>
        /// Keeps only the parts that parse as int, so "4, x,7" gives "4,7". When nothing parses, it
        /// returns "0" so the IN list is never empty.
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
