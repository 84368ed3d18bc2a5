/*
 * Edits a template file. On first load it reads the file named by tPath into the editor, and for
 * CSS files it adds the CodeMirror script. On submit, an unchanged path overwrites that file. A
 * changed path writes a new file and then deletes the old one. IsTemplatePath requires each path
 * to resolve inside the folder that ends at its "/Template/" segment.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Ralnelia.CMS
{
    public class admin_Info_TemplateModify : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected TextBox TemplatePath;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Label Label1;
        protected TextBox TemplateContent;
        protected Button Button1;
        protected HtmlGenericControl scode;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();

            if (!IsPostBack)
            {
                string tPath = "";
                if (Request["tPath"] != null)
                {
                    tPath = Request["tPath"].ToString();
                    // The box is filled before the check, so a rejected path stays visible next to
                    // the error text.
                    TemplatePath.Text = tPath;
                    if (!IsTemplatePath(tPath))
                    {
                        Label1.Text = "模板名称错误";
                        return;
                    }
                    TemplateContent.Text = Ralnelia_Info.TemplateRead(tPath);

                    // Only paths containing ".css" after the first character get the CodeMirror
                    // script.
                    if (tPath.LastIndexOf(".css") > 0)
                    {
                        scode.InnerHtml = "<script type=\"text/javascript\" src=\"../tcode/css.js\"></script>\r\n<script>CodeMirror.fromTextArea(document.getElementById(\"TemplateContent\"), {lineNumbers: true,theme:\"default\"});</script>\r\n";
                    }
                }
            }
        }


        protected void Button1_Click(object sender, EventArgs e)
        {
            string tPathSource = "";
            if (Request["tPath"] != null)
            {
                tPathSource = Request["tPath"].ToString();
            }

            string tPath = TemplatePath.Text;
            string tContent = TemplateContent.Text;
            if (!IsTemplatePath(tPath))
            {
                Label1.Text = "模板名称错误";
                return;
            }
            // An unchanged path overwrites the file in place, but only for names ending in .html
            // or .css.
            if (string.Compare(tPath, tPathSource) == 0)
            {
                if (!tPath.EndsWith(".html") & !tPath.EndsWith(".css"))
                {
                    Label1.Text = "模板名称错误";
                    return;
                }
                Ralnelia_Info.TemplateAdd(tContent, tPath);

                Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n模板修改成功！\\n');window.location.href='TemplateShow.aspx';</script>");
                return;

            }
            else
            {
                string theType = "";

                // A changed path must contain a dot and "/Template/", and must not contain ".asp"
                // anywhere.
                if ((tPath.LastIndexOf('.') < 0) | (tPath.IndexOf("/Template/") < 0) | (tPath.IndexOf(".asp")>-1))
                {
                    Label1.Text = "模板名称错误";
                    return;
                }

                // A changed path may not replace a file that already exists.
                if (System.IO.File.Exists(Server.MapPath(tPath)))
                {
                    Label1.Text = "模板名称已经存在";
                    return;
                }

                // Takes the text after the last dot, so "/s/Template/home.html" gives "html"; only
                // an exact "html" or "css" passes.
                theType = tPath.Substring(tPath.LastIndexOf('.') + 1, tPath.Length - tPath.LastIndexOf('.') - 1);
                if (string.Compare(theType, "html") == 0 | string.Compare(theType, "css") == 0)
                {
                    Ralnelia_Info.TemplateAdd(tContent, tPath);
                    // The old file is deleted only after the new one has been written, and only
                    // when tPath passes IsTemplatePath; an empty tPath deletes nothing.
                    if (IsTemplatePath(tPathSource))
                    {
                        Ralnelia_Function.FileDelete(tPathSource);
                    }
                    Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n模板修改成功！\\n');window.location.href='TemplateShow.aspx';</script>");
                    return;
                }
                else
                {
                    Label1.Text = "模板名称错误";
                }


            }


        }

        /// <summary>
        /// Maps the part of the path up to and including the first "/Template/" to a physical
        /// folder and adds one trailing separator. It then checks, ignoring case, that the fully
        /// resolved target starts with that folder. The separator keeps a sibling folder such as
        /// "TemplateOld" from matching. GetFullPath resolves ".." segments before the comparison.
        /// Any mapping error returns false.
        /// </summary>
        private bool IsTemplatePath(string path)
        {
            try
            {
                int idx = path.IndexOf("/Template/");
                if (idx < 0)
                {
                    return false;
                }
                string baseDir = System.IO.Path.GetFullPath(Server.MapPath(path.Substring(0, idx + "/Template/".Length)));
                baseDir = baseDir.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                string full = System.IO.Path.GetFullPath(Server.MapPath(path));
                return full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
    }
}
