/*
 * Creates a label from the form. On submit it computes the next OrderID, rejects a name that
 * already exists, and inserts the row with IsSystem 0. It then sends script that shows an alert
 * and opens the label list. Page_Load only runs the admin cookie check.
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
    public class admin_Info_LabelAdd : System.Web.UI.Page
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
        {
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();
        }


        protected void Button1_Click(object sender, EventArgs e)
        {
            int IsSystem = 0;
            int OrderID = 1;

            string TitleText = Ralnelia_Function.InputText(LabelTitle.Text);
            string NameText = Ralnelia_Function.InputText( LabelName.Text);
            string ContentText = Ralnelia_Function.InputText(LabelContent.Text);
            // The name is stored in lower case, and the duplicate check below uses the lowered
            // value, so "Foo" and "foo" count as the same label.
            NameText = NameText.ToLower();


            // ExecuteScalar returns the OrderID of the first row in descending order, which is the
            // largest, and one is added to it, so 7 gives 8. On an empty table the null result
            // fails the int cast, and OrderID stays 1.
            try
            {
				OrderID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [OrderID] from [Ralnelia_Label]  order by [OrderID] DESC,[LabelID] DESC") + 1;
			}
			catch
			{
			}


            // On a duplicate name the message is shown and nothing is inserted.
            if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Label] where [LabelName]='" + NameText + "'") > 0)
            {
                Label1.Text = "标签重复，请重新输入标签名称"; return;
            }


            string sqlstr = "insert into [Ralnelia_Label]([IsSystem],[OrderID],[LabelTitle],[LabelName],[LabelContent]) values(" + IsSystem + "," + OrderID + ",'" + TitleText + "','" + NameText + "','" + ContentText + "')";
            Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr);

            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，\"标签创建\"操作成功！\\n');window.location.href='LabelShow.aspx';</script>");
        }
    }
}
