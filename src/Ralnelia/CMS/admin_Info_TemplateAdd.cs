/*
 * Creates a new template file from a path and content typed by the admin. The path must contain a
 * dot and "/Template/" and must not contain ".asp". It must not already exist on disk and must end
 * in html or css. Only then do the content and path go to Ralnelia_Info.TemplateAdd, followed by
 * an alert that returns to TemplateShow.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace Ralnelia.CMS
{
public class admin_Info_TemplateAdd : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.TextBox TemplatePath;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.TextBox TemplateContent;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_System.security_ifrm();

        Ralnelia_Version.Copyright();

    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string strFile = TemplatePath.Text;
        string strContent = TemplateContent.Text;
        string tempStr = "";
        // The non-short-circuit | evaluates all three tests, and any one of them rejects the path;
        // /Template/a.aspx, for example, fails on ".asp".
        if ((strFile.LastIndexOf('.') < 0) | (strFile.IndexOf("/Template/") < 0) | (strFile.IndexOf(".asp") > -1))
        {
            Label1.Text = "模板名称错误";
            return;
        }
        else
        {
            // Existence is checked before the extension, so a taken name shows this message even
            // when its extension is wrong.
            if (File.Exists(Server.MapPath(strFile)))
            { Label1.Text = "模板名称已经存在"; return; }
            else
            {
                // Takes everything after the last dot: for /Template/skin/main.css the extension
                // is "css". String.Compare here is case-sensitive, so HTML or Css is rejected.
                tempStr = strFile.Substring(strFile.LastIndexOf('.') + 1, (strFile.Length - strFile.LastIndexOf('.') - 1));

                if ((String.Compare(tempStr, "html") == 0) | (String.Compare(tempStr, "css") == 0))
                {
                    Ralnelia_Info.TemplateAdd(strContent, strFile);

                    Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n模板添加成功！\\n');window.location.href='TemplateShow.aspx';</script>");
                    return;
                }
                else
                {
                    Label1.Text = "模板名称错误";
                    return;
                }

            }
        }
    }
}
}
