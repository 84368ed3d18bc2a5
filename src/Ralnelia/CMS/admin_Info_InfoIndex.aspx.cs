/*
 * Shows the column overview on every request and runs generation when query switches are present.
 * create runs gHtmlAll, cindex regenerates the home page and cColumnID regenerates one column; the
 * last two end with an alert that returns here. The checks are independent, so several switches in
 * one request run in this order.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;


namespace Ralnelia.CMS
{
    public partial class admin_Info_InfoIndex : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl show_content;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {//防止在iframe外执行
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();

            //显示栏目
            show_content.InnerHtml = Ralnelia_Info.InfoIndex();
            //开关判断
            if (Request["create"] != null)
            {
                // Passes this page's address, just as the add pages pass their own list address.
                Ralnelia_Html.gHtmlAll("InfoIndex.aspx");
            }
            if (Request["cindex"] != null)
            {
                Ralnelia_Html.HtmlIndex();
                Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，首页生成完毕！\\n');window.location.href='InfoIndex.aspx';</script>");
            }
            if (Request["cColumnID"] != null)
            {
                int ColumnID = Ralnelia_Function.RequestIsNumber("cColumnID");
                //生成栏目HTML
                Ralnelia_Html.HtmlColumn(ColumnID);
                Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，所选栏目生成完毕！\\n');window.location.href='InfoIndex.aspx';</script>");
            }
        }
    }
}
