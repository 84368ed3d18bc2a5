/*
 * Edits one stored template label chosen by the LabelID query value, which both the first load and
 * the postback read. The first load fills the three fields from the row. Button1_Click lowercases
 * the name, refuses it if another label already uses it, updates the row and sends the browser to
 * LabelShow.aspx.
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
    public partial class admin_Info_LabelModify : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected TextBox LabelTitle;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox LabelName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Label Label1;
        protected TextBox LabelContent;
        protected Button Button1;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {//防止在iframe外执行
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();

            if (!IsPostBack)
            {
                int LabelID = Ralnelia_Function.RequestIsNumber("LabelID");

                SqlDataReader dr = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Label] where [LabelID]=" + LabelID + "");
                // With no matching row, the fields are left as the markup sets them.
                if (dr.Read())
                {
                    LabelTitle.Text = Ralnelia_Function.OutputText(dr["LabelTitle"].ToString());
                    LabelName.Text = Ralnelia_Function.OutputText(dr["LabelName"].ToString());
                    LabelContent.Text = Ralnelia_Function.OutputText(dr["LabelContent"].ToString());
                }
                dr.Close();
                dr.Dispose();
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            int LabelID = Ralnelia_Function.RequestIsNumber("LabelID");
            string LabelTitle = Ralnelia_Function.InputText(this.LabelTitle.Text);
            string LabelName = Ralnelia_Function.InputText(this.LabelName.Text);
            string LabelContent = Ralnelia_Function.InputText(this.LabelContent.Text);
            // Lowercasing happens before the duplicate check, so the comparison and the stored
            // value use the same form; for example, "TopMenu" is checked and saved as "topmenu".
            LabelName = LabelName.ToLower();//小写字符

            // The label's own row is excluded, so saving it with an unchanged name does not count
            // as a duplicate.
            if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Label] where [LabelID]<>" + LabelID + " and [LabelName]='" + LabelName + "'") > 0)
            {
                Label1.Text = "标签重复，请重新输入标签名称";
                return;
            }

            string sql = "update [Ralnelia_Label] set [LabelTitle]='" + LabelTitle + "',[LabelName]='" + LabelName + "',[LabelContent]='" + LabelContent + "' where [LabelID]=" + LabelID + "";
            // Title and content are saved only after the name check passes; a duplicate name
            // leaves the whole row untouched.
            Ralnelia_SqlHelper.ExecuteNonQuery(sql);
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，\"修改标签\"操作成功！\\n');window.location.href='LabelShow.aspx';</script>");
        }
    }
}
