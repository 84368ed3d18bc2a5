/*
 * Handles the administrator login form. On first load it fills the name from the remAdminName
 * cookie, and it hides or fills sn_prompt depending on whether Ralnelia_Version.SNPrompt returns
 * an empty string. On submit it passes the name through InputText and hashes the password with
 * Ralnelia_Function.MD5. It requires the name to pass IsEmail, then reads the account with a
 * parameterized query. The stored AdminPass is compared with the hash only after the failure count
 * is checked; a match calls LoginSuccess and redirects to main.aspx with the value from
 * LoginSecurityID.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Ralnelia.CMS
{
public class admin_Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.TextBox AdminName;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.TextBox AdminPass;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.CheckBox CheckBox1;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl sn_prompt;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (this.IsPostBack == false)
        {
            // Only on the first GET; on a postback the textbox keeps what the user typed instead
            // of being reset to the cookie value.
            if (Request.Cookies["remAdminName"] != null)
            { AdminName.Text = Request.Cookies["remAdminName"].Value.ToString(); }
        }
        //序列号提示
        if (String.Compare(Ralnelia_Version.SNPrompt(), "") == 0)
        {
            sn_prompt.Visible = false;
        }
        else
        {
            sn_prompt.InnerHtml = Ralnelia_Version.SNPrompt();
        }
    }


    protected void Button1_Click(object sender, EventArgs e)
    {
        string adminName = Ralnelia_Function.InputText(AdminName.Text);
        string adminPass = Ralnelia_Function.MD5(AdminPass.Text);
        string adminIP = Ralnelia_Function.GetClientIP();

        // The failure count is read before the account lookup but is acted on only when the
        // account exists; a count above 5 (6 or more) blocks the login even when the password is
        // right.
        int LgNum = Ralnelia_System.LoginFailNum(adminName);
        if (Ralnelia_Function.IsEmail(adminName) == false)
        {
            // Response.End stops the request here, so the query below never runs for a name that
            // IsEmail rejects.
            HttpContext.Current.Response.Write("security error");
            HttpContext.Current.Response.End();
        }

        SqlDataReader Ralnelia_DR = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Admin] where [AdminName]=@AdminName", new SqlParameter("@AdminName", adminName));
        // A missing account and a wrong password show the same text, but in different labels
        // (Label1 and Label2).
        if (Ralnelia_DR.Read() == false)
        { Label1.Text = "帐号/密码错误"; }
        else if (LgNum > 5)
        { Label1.Text = "尝试次数太多，请稍后"; }
        else if (String.Compare(Ralnelia_DR["AdminPass"].ToString(), adminPass) != 0)
        {
            Label2.Text = "帐号/密码错误";
            // LoginFailAdd receives the count as it was read at the start of this click.
            Ralnelia_System.LoginFailAdd(adminName, LgNum);
        }
        else
        {
            Ralnelia_System.LoginSuccess(adminName, CheckBox1.Checked);
            // The reader is closed before Response.Redirect because Redirect ends the request, so
            // the close at the bottom is not reached on success.
            Ralnelia_DR.Close();
            Response.Redirect("main.aspx?id=" + Ralnelia_System.LoginSecurityID());
        }

        // Reached by the three non-success branches only.
        Ralnelia_DR.Close();
        Ralnelia_DR.Dispose();
    }
}
}
