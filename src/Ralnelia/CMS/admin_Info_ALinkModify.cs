/*
 * Edits one external link chosen by the LinkID request value, which is read through
 * RequestIsNumber both on first load and on submit. The first load fills the three textboxes from
 * the row via OutputText; postbacks skip this so the user's edits survive. On submit the fields
 * get the same InputText and stringCut limits as the add page. A count query rejects the name if
 * another LinkID already uses it, then the row is updated, creat_alinks is called and the browser
 * returns to ALinkShow.aspx.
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
public class admin_Info_ALinkModify : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.TextBox LinkName;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.TextBox LinkDes;
    protected System.Web.UI.WebControls.TextBox LinkUrl;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_System.security_ifrm();

        Ralnelia_Version.Copyright();

        if (this.IsPostBack == false)
        {
            // If no row matches, Read returns false and the textboxes stay empty.
            int linkID = Ralnelia_Function.RequestIsNumber("LinkID");
            string strTemp = "select * from [Ralnelia_ALinks] where [LinkID]=" + linkID;
            SqlDataReader Ralnelia_DR = Ralnelia_SqlHelper.ExecuteReader(strTemp);
            if (Ralnelia_DR.Read() == true)
            {
                LinkName.Text = Ralnelia_Function.OutputText(Ralnelia_DR["LinkName"].ToString());
                LinkDes.Text = Ralnelia_Function.OutputText(Ralnelia_DR["LinkDes"].ToString());
                LinkUrl.Text = Ralnelia_Function.OutputText(Ralnelia_DR["LinkUrl"].ToString());
            }

            Ralnelia_DR.Close();
            Ralnelia_DR.Dispose();
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // LinkID is taken from the request again rather than kept in view state, so the page URL
        // must still carry it on postback.
        int linkID = Ralnelia_Function.RequestIsNumber("LinkID");
        string linkName = Ralnelia_Function.InputText(LinkName.Text);
        string linkDes = Ralnelia_Function.InputText(LinkDes.Text);
        string linkUrl = Ralnelia_Function.InputText(LinkUrl.Text);
        linkName = Ralnelia_Function.stringCut(linkName, 80);
        linkDes = Ralnelia_Function.stringCut(linkDes, 200);
        linkUrl = Ralnelia_Function.stringCut(linkUrl, 120);

        // Excluding the current LinkID lets a link keep its own unchanged name; only a clash with
        // a different row returns early.
        int isHave = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_ALinks] where [LinkID]<>" + linkID + " and [LinkName]='" + linkName + "'");
        if (isHave > 0) { Label1.Text = "名称已经存在！"; return; }

        string Ralnelia_SQL = "update [Ralnelia_ALinks] set [LinkName]='" + linkName
                + "',[LinkDes]='" + linkDes
                + "',[LinkUrl]='" + linkUrl
                + "' where [LinkID]=" + linkID;
        Ralnelia_SqlHelper.ExecuteNonQuery(Ralnelia_SQL);
        // Runs after the update, on the success path only.
        Ralnelia_Html.creat_alinks();
        Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，\"外链修改\"操作成功！\\n');window.location.href='ALinkShow.aspx';</script>");
    }
}
}
