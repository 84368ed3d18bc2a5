/*
 * Shows the template list and handles two query-string actions. delFile passes its value to
 * FileDelete and redirects back. copyFile reads a template with TemplateRead and writes it through
 * TemplateAdd under a name with _copy inserted before the extension.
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
public class admin_Info_TemplateShow : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl show_content;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_System.security_ifrm();

        Ralnelia_Version.Copyright();

        show_content.InnerHtml = Ralnelia_Info.TemplateList();


        // The redirect ends the request, so when delFile is present the copy branch below does not
        // run.
        if (Request["delFile"] != null)
        {
            Ralnelia_Function.FileDelete(Request["delFile"].ToString());

            Response.Redirect("TemplateShow.aspx");
        }

        //复制文件
        if (Request["copyFile"] != null)
        {
            string strPath = "";
            if (Request["copyFile"] != null) { strPath = Request["copyFile"].ToString(); }
            // For /Template/index.html the new path is /Template/index_copy.html; the path needs a
            // dot, since LastIndexOf returns -1 without one and Insert throws.
            string newPath = strPath.Insert(strPath.LastIndexOf("."), "_copy");
            string readTx = Ralnelia_Info.TemplateRead(strPath);
            Ralnelia_Info.TemplateAdd(readTx, newPath);
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n模板复制成功！\\n');window.location.href='TemplateShow.aspx';</script>");
        }
    }
}
}
