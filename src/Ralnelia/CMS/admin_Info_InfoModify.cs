/*
 * Edits one article row in Ralnelia_Info, chosen by the InfoID request value. The first load fills
 * the form from the row, tints the title with the stored FontColor and builds a back link to the
 * article's column. On submit the fields are converted and an uploaded picture may replace the old
 * one on disk. Empty intro, keywords and description are derived from the content, a non-empty
 * alias (VisitFile) must be unique among other rows, and the row is updated with IsAudit set to 0.
 * Ralnelia_Html.HtmlInfo is then called for the article, and the browser goes to the column's
 * InfoShow.aspx list.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

namespace Ralnelia.CMS
{
public class admin_Info_InfoModify : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl pTitle;
    protected new System.Web.UI.WebControls.TextBox Title;
    protected System.Web.UI.HtmlControls.HtmlInputHidden iFontColor;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.TextBox VisitFile;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.TextBox Content;
    protected System.Web.UI.WebControls.FileUpload FileUpload1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl xispic;
    /// <summary>
    /// Its Text is set on first load and kept across the postback, so the submit knows the stored
    /// picture path to keep or delete.
    /// </summary>
    protected System.Web.UI.WebControls.Label OldInfoPic;
    protected System.Web.UI.WebControls.TextBox Intro;
    protected System.Web.UI.HtmlControls.HtmlTableRow iAutoIntro;
    protected System.Web.UI.WebControls.TextBox Keywords;
    protected System.Web.UI.HtmlControls.HtmlTableRow iAutoWords;
    protected System.Web.UI.WebControls.TextBox Description;
    protected System.Web.UI.HtmlControls.HtmlTableRow iAutoDes;
    protected System.Web.UI.WebControls.TextBox Author;
    protected System.Web.UI.WebControls.TextBox CopyFrom;
    protected System.Web.UI.WebControls.TextBox PubTime;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        Ralnelia_System.security_ifrm();

        Ralnelia_Version.Copyright();

        if (this.IsPostBack == false)
        {
            int infoID = Ralnelia_Function.RequestIsNumber("InfoID");
            string strTemp = "select * from [Ralnelia_Info] where [InfoID]=" + infoID;
            SqlDataReader Ralnelia_DR = Ralnelia_SqlHelper.ExecuteReader(strTemp);
            if (Ralnelia_DR.Read() == true)
            {
                // The column name is used only to label the back link; ColumnID is parsed to int
                // before it is put into the SQL.
                string columnName = (string)Ralnelia_SqlHelper.ExecuteScalar("select [ColumnName] from [Ralnelia_Column] where [ColumnID]=" + Convert.ToInt32(Ralnelia_DR["ColumnID"].ToString()));
                pTitle.InnerHtml = "修改信息" + "<a href=\"javascript:igoto();\" onclick=\"javascript:iurl('InfoShow.aspx?ColumnID=" + Ralnelia_DR["ColumnID"].ToString() + "');return false;\">返回" + columnName + "▲</a>";
                Title.Text = Ralnelia_Function.OutputText(Ralnelia_DR["Title"].ToString());
                iFontColor.Value = Ralnelia_DR["FontColor"].ToString();
                // Only a 7-character value such as #FF8800 is converted, which colorHx16toRGB
                // turns into (255,136,0); other lengths leave the default color, while the raw
                // value still goes to the hidden field.
                if (Ralnelia_DR["FontColor"].ToString().Length == 7) { Title.ForeColor = colorHx16toRGB(Ralnelia_DR["FontColor"].ToString()); }
                Intro.Text = Ralnelia_Function.OutputText(Ralnelia_DR["Intro"].ToString());
                Content.Text = Ralnelia_Function.OutputText(Ralnelia_DR["Content"].ToString());
                Author.Text = Ralnelia_Function.OutputText(Ralnelia_DR["Author"].ToString());
                CopyFrom.Text = Ralnelia_Function.OutputText(Ralnelia_DR["CopyFrom"].ToString());
                PubTime.Text = Ralnelia_DR["PubTime"].ToString();

                Keywords.Text = Ralnelia_Function.OutputText(Ralnelia_DR["Keywords"].ToString());
                Description.Text = Ralnelia_Function.OutputText(Ralnelia_DR["Description"].ToString());
                VisitFile.Text = Ralnelia_DR["VisitFile"].ToString();

                OldInfoPic.Text = Ralnelia_DR["InfoPic"].ToString();
                // IsPic equal to 1 adds a link to the stored picture; any other number leaves
                // xispic as it is in the markup.
                if (Convert.ToInt32(Ralnelia_DR["IsPic"].ToString()) == 1)
                { xispic.InnerHtml = "<a href=\"" + Ralnelia_DR["InfoPic"].ToString() + "\" target=\"_blank\">图</a>"; }
            }

            Ralnelia_DR.Close();
            Ralnelia_DR.Dispose();
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        int infoID = Ralnelia_Function.RequestIsNumber("InfoID");
        // ColumnID is fetched here only for the redirect target at the end.
        int columnID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [ColumnID] from [Ralnelia_Info] where [InfoID]=" + infoID);


        // Every save writes IsAudit as 0, whatever it was before.
        int isAudit = 0;

        string infoTitle = Ralnelia_Function.InputText(Title.Text);
        string infoFontColor = "";
        // The color comes from the posted form value rather than iFontColor.Value and does not
        // pass through InputText; sqlLiteral doubles its quotes when the SQL is built.
        if (Request["iFontColor"] != null) { infoFontColor = Request["iFontColor"].ToString(); }
        string infoPic = "";
        string OldinfoPic = OldInfoPic.Text;
        string infoIntro = Ralnelia_Function.InputText(Intro.Text);
        string infoContent = Ralnelia_Function.InputText(Content.Text);
        string author = Ralnelia_Function.InputText(Author.Text);
        string copyFrom = Ralnelia_Function.InputText(CopyFrom.Text);
        // isPic starts at 1 and becomes 0 only when no file is uploaded and no old picture path
        // exists.
        int isPic = 1;
        DateTime pubTime = System.DateTime.Now;
        // An empty or unparseable date makes Convert.ToDateTime throw; the catch keeps the current
        // time.
        if (PubTime.Text != null) { try { pubTime = Convert.ToDateTime(PubTime.Text); } catch { } };
        string keywords = Ralnelia_Function.InputText(Keywords.Text);
        string description = Ralnelia_Function.InputText(Description.Text);
        string visitFile = Ralnelia_Function.FileNameFilter(VisitFile.Text);


        if (this.FileUpload1.HasFile)
        {
            // The extension is checked before anything is written, so a rejected file leaves the
            // old picture and row untouched.
            if (!Ralnelia_Function.IsPicFile(this.FileUpload1.FileName))
            {
                Label1.Text = "配图只能是jpg、gif、png或bmp图片";
                return;
            }
            try
            {
                string filePath = "/upfile/syspic/"; DateTime dtNow = System.DateTime.Now;
                // The folder name is the four-digit year and the two-digit month of the save time,
                // so each month's uploads share one folder.
                infoPic = filePath + dtNow.ToString("yyyyMM") + "/" + Ralnelia_Function.GetFileName(this.FileUpload1.FileName);
                // The folder is created before SaveAs so the first upload of a month does not fail
                // for lack of a directory.
                Ralnelia_Function.FolderCreat(filePath + dtNow.ToString("yyyyMM") + "/");
                this.FileUpload1.SaveAs(Server.MapPath(infoPic));

                this.FileUpload1.Dispose();
                // The old file is deleted only after the new one is saved; if SaveAs throws, the
                // catch returns first and the old picture remains.
                Ralnelia_Function.FileDelete(OldinfoPic);
            }
            catch { Label1.Text = "配图上传失败"; return; }
        }
        else
        {
            infoPic = OldinfoPic;
            if (String.Compare(OldinfoPic, "") == 0) { isPic = 0; }
        }

        // Full-width commas and enumeration commas are replaced with ASCII commas before the empty
        // check, so either separator ends up comma-separated.
        keywords = keywords.Replace("，", ",").Replace("、", ",");
        // The derived fields chain: an empty intro comes from the content, and an empty
        // description then comes from that intro, so filled-in content alone can supply all three.
        if (String.Compare(infoIntro, "") == 0) { infoIntro = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(infoContent), 200); }
        if (String.Compare(keywords, "") == 0) { keywords = Ralnelia_Auto.GetWords(infoContent); }
        if (String.Compare(description, "") == 0) { description = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(infoIntro), 200); }

        // These cuts run on every value, derived or typed, so user-entered text is also stripped
        // of HTML and limited to 200, 100 and 200 characters.
        infoIntro = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(infoIntro), 200);
        keywords = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(keywords), 100);
        description = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(description), 200);


        // An empty alias skips the uniqueness check, so many rows may share an empty VisitFile.
        if (String.Compare(visitFile, "") != 0)
        {
            if ((int)Ralnelia_SqlHelper.ExecuteScalar
                ("select count(*) from [Ralnelia_Info] where [InfoID]<>" + infoID + " and [VisitFile]='" + visitFile + "'") > 0)
            {
                Label1.Text = "别名重复，请重新输入别名";
                return;
            }
        }

        // FontColor and InfoPic, which never pass through InputText, get their quotes doubled by
        // sqlLiteral. isPic is written as quoted text, and pubTime uses DateTime's default string
        // form for the current culture.
        string Ralnelia_SQL = "update  [Ralnelia_Info] set [IsAudit]=" + isAudit + ",[Title]='" + infoTitle + "',[FontColor]='" + sqlLiteral(infoFontColor) + "',[InfoPic]='" + sqlLiteral(infoPic)
            + "',[Intro]='" + infoIntro + "',[Content]='" + infoContent + "',[Author]='" + author + "',[CopyFrom]='" + copyFrom
            + "',[IsPic]='" + isPic + "',[PubTime]='" + pubTime
            + "',[Keywords]='" + keywords + "',[Description]='" + description
            + "',[VisitFile]='" + visitFile
            + "' where [InfoID]=" + infoID;
        Ralnelia_SqlHelper.ExecuteNonQuery(Ralnelia_SQL);

        // Called after the update with the same infoID, so it works from the saved values.
        Ralnelia_Html.HtmlInfo(infoID);

        Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，信息修改成功！\\n');window.location.href='InfoShow.aspx?ColumnID=" + columnID + "';</script>");
    }

    //字符串值在SQL文本中的写法（单引号成对）
    private static string sqlLiteral(string value)
    {
        // Doubles each single quote so the value can sit inside '...' in SQL text, e.g. it's
        // becomes it''s; null becomes an empty string.
        return (value ?? "").Replace("'", "''");
    }

    //十六进制颜色值转RGB
    private static Color colorHx16toRGB(string strHxColor)
    {
        // Expects a leading # followed by six hex digits, where characters 1-2, 3-4 and 5-6 are
        // red, green and blue; for example, #00FF7F gives (0,255,127). An empty string, a short
        // string (Substring throws) or a non-hex digit yields black.
        try
        {
            if (strHxColor.Length == 0)
            {
                return System.Drawing.Color.FromArgb(0, 0, 0);
            }
            else
            {
                return System.Drawing.Color.FromArgb(
            Int32.Parse(strHxColor.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier),
            Int32.Parse(strHxColor.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier),
            Int32.Parse(strHxColor.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier));
            }
        }
        catch
        {
            return System.Drawing.Color.FromArgb(0, 0, 0);
        }
    }
}
}
