using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Ralnelia.CMS
{
public class admin_Info_ALinkAdd : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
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
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string linkName = Ralnelia_Function.InputText(LinkName.Text);
        string linkDes = Ralnelia_Function.InputText(LinkDes.Text);
        string linkUrl = Ralnelia_Function.InputText(LinkUrl.Text);
        // The limits apply to the text as InputText returned it, not to the raw textbox value.
        linkName = Ralnelia_Function.stringCut(linkName, 80);
        linkDes = Ralnelia_Function.stringCut(linkDes, 200);
        linkUrl = Ralnelia_Function.stringCut(linkUrl, 120);

        // The name counted here is the same cut value that is inserted, so the duplicate check and
        // the stored row agree.
        int isHave = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_ALinks] where [LinkName]='" + linkName + "'");
        if (isHave > 0) { Label1.Text = "名称已经存在！"; return; }

        string Ralnelia_SQL = "insert into [Ralnelia_ALinks]([LinkName],[LinkDes],[LinkUrl]) values('" + linkName + "','" + linkDes + "','" + linkUrl + "')";
        Ralnelia_SqlHelper.ExecuteNonQuery(Ralnelia_SQL);
        // Called only after a successful insert; a duplicate name returns before reaching it.
        Ralnelia_Html.creat_alinks();

        Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，\"外链添加\"操作成功！\\n');window.location.href='ALinkShow.aspx';</script>");
    }
}
}
