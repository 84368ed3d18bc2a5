/*
 * Changes the password of the admin named in the Admin cookie. Both the old and new entries are
 * hashed with Ralnelia_Function.MD5. The stored AdminPass is compared with the hashed old entry,
 * and only on a match is it overwritten with the hashed new one, followed by an alert and a
 * redirect. A wrong old password or a missing admin row only sets Label1; with no cookie nothing
 * happens.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Ralnelia.CMS;

public partial class admin_mainModifyPwd : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_Version.Copyright();
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        string iOldpass = Ralnelia_Function.MD5(oldAdminPass.Text); //加密数据
        string iPass = Ralnelia_Function.MD5(AdminPass1.Text); //加密数据

        if (Request.Cookies["Admin"] != null)
        {

                SqlDataReader dr = Ralnelia_SqlHelper.ExecuteReader("SELECT * FROM [Ralnelia_Admin] WHERE [AdminName]='" + Request.Cookies["Admin"]["loginAdminName"].ToString().Replace("'", "''") + "'");
                if (dr.Read())
                {
                    // The comparison is exact, so the stored value must have the same format and
                    // letter case as the MD5 helper's output.
                    if (string.Compare(dr["AdminPass"].ToString(), iOldpass) != 0)
                    {
                        Label1.Text = "您的旧密码不正确!";
                    }
                    else
                    {
                        // The new hash is quote-doubled like the name before it goes into the SQL
                        // text.
                        Ralnelia_SqlHelper.ExecuteNonQuery("UPDATE [Ralnelia_Admin] set [AdminPass]='" + iPass.Replace("'", "''") + "' where [AdminName]='" + Request.Cookies["Admin"]["loginAdminName"].ToString().Replace("'", "''") + "'");
                        Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，\"修改密码\"操作成功！\\n');window.location.href='../mainHome.aspx';</script>");
                    }
                }
                else
                    Label1.Text = "读取信息失败";
                // The reader is closed on both branches, after any update has run.
                dr.Close();
                dr.Dispose();
        }
      

    }
}
