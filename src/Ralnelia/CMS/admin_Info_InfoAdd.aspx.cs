/*
 * Adds an article to the column given by the ColumnID query value. The first load links the
 * heading back to that column's list and pre-fills the publish time. Button1_Click collects the
 * fields and optionally saves a picture. It fills an empty intro, keywords or description from the
 * content, trims them all and refuses a duplicate alias. It then inserts the row and regenerates
 * static output before returning to the column list.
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
    public partial class admin_Info_InfoAdd : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl pTitle;
        protected TextBox Title;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox VisitFile;
        protected Label Label1;
        protected TextBox Content;
        protected FileUpload FileUpload1;
        protected TextBox Intro;
        protected TextBox Keywords;
        protected TextBox Description;
        protected TextBox Author;
        protected TextBox CopyFrom;
        protected TextBox PubTime;
        protected Button Button1;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {//防止在iframe外执行
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();
            if (!IsPostBack)
            {
                int ColumnID = Ralnelia_Function.RequestIsNumber("ColumnID");
                string ColumnName = (string)Ralnelia_SqlHelper.ExecuteScalar("select [ColumnName] from [Ralnelia_Column] where [ColumnID]=" + ColumnID);
                pTitle.InnerHtml = "添加信息<a href=\"javascript:igoto();\" onclick=\"javascript:iurl('InfoShow.aspx?ColumnID=" + ColumnID + "');return false;\">返回"+ ColumnName +"▲</a>";
                // This format round-trips through Convert.ToDateTime in Button1_Click.
                PubTime.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            int ColumnID = Ralnelia_Function.RequestIsNumber("ColumnID");
            // New items are stored with IsAudit 0, IsElite 0 and a view count of zero.
            int IsAudit = 0;
            string Title = Ralnelia_Function.InputText(this.Title.Text);
            string FontColor = "";
            // The colour arrives as a plain form field that may be absent; in that case FontColor
            // stays empty.
            if (Request["iFontColor"] != null)
            {
                FontColor = Request["iFontColor"].ToString().Replace("'", "''");
            }
            string InfoPic = "";
            string Intro = Ralnelia_Function.InputText(this.Intro.Text);
            string Content = Ralnelia_Function.InputText(this.Content.Text);
            string Author = Ralnelia_Function.InputText(this.Author.Text);
            string CopyFrom = Ralnelia_Function.InputText(this.CopyFrom.Text);
            int IsPic = 0;
            int IsElite = 0;
            int ViewCount = 0;
            System.DateTime PubTime = System.DateTime.Now;
            // An empty or unparsable time makes Convert.ToDateTime throw, and the empty catch
            // keeps the current time.
            if (this.PubTime.Text != null)
            {
                try
                {
                    PubTime = System.Convert.ToDateTime(this.PubTime.Text);
                }
                catch
                {
                    //不处理
                }
            }
            string Keywords = Ralnelia_Function.InputText(this.Keywords.Text);
            string Description = Ralnelia_Function.InputText(this.Description.Text);
            string VisitFile = Ralnelia_Function.FileNameFilter(this.VisitFile.Text);
            string VisitUrl = "";

            if (FileUpload1.HasFile)
            {//子目录为年月
                // A file that fails the picture check stops the whole add, with nothing saved or
                // inserted.
                if (!Ralnelia_Function.IsPicFile(FileUpload1.FileName))
                {
                    Label1.Text = "配图只能是jpg、gif、png或bmp图片";
                    return;
                }
                try
                {
                    InfoPic = "/upfile/syspic/" + System.DateTime.Now.ToString("yyyyMM") + "/" + Ralnelia_Function.GetFileName(FileUpload1.FileName); //保存路径

                    // The month folder must exist before SaveAs writes the file into it.
                    Ralnelia_Function.FolderCreat("/upfile/syspic/" + System.DateTime.Now.ToString("yyyyMM") + "/");//创建目录
                    FileUpload1.SaveAs(Server.MapPath(InfoPic));
                    FileUpload1.Dispose();
                    // IsPic becomes 1 only after the save succeeds. Any exception while naming the
                    // file, creating the folder or saving shows the upload failure message, and
                    // nothing is inserted.
                    IsPic = 1;
                }
                catch
                {
                    Label1.Text = "配图上传失败";
                    return;
                }
            }
            Keywords = Keywords.Replace("，", ",").Replace("、", ",");//防止查询有误

            // Order matters here: Intro is filled from the content first, so that an empty
            // Description can fall back to it. For example, with only Content entered, Intro and
            // Description both end up as the first 200 characters of the content after HTMLRemove.
            if (string.Compare(Intro, "") == 0)
            {//导读修正
                Intro = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Content), 200);
            }
            if (string.Compare(Keywords, "") == 0)
            {//关键字修正
                Keywords = Ralnelia_Auto.GetWords(Content);//关键词过滤，获得Keywords
            }
            if (string.Compare(Description, "") == 0)
            {//Description修正采用导读
                Description = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Intro), 200);
            }
            //HTML修正
            Intro = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Intro), 200);
            // User-entered and derived values go through the same HTML stripping and length cut
            // before they are stored.
            Keywords = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Keywords), 100);
            Description = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Description), 200);
            //信息静态页别名重复检测
            if (string.Compare(VisitFile, "") != 0)
            {
                // Aliases are compared across all items, not only within this column; an empty
                // alias skips the check.
                if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Info] where [VisitFile]='" + VisitFile + "'") > 0)
                {
                    Label1.Text = "别名重复，请重新输入别名";
                    return;
                }
            }
            //重建判段
            int HtmlCreate = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Info] where [ColumnID]=" + ColumnID + "");
            
            // HtmlCreate is counted before the insert, so 0 means this is the column's first item.
            string sql = "insert into [Ralnelia_Info]([ColumnID],[IsAudit],[Title],[FontColor],[InfoPic],[Intro],[Content],[Author],[CopyFrom],[IsPic],[IsElite],[ViewCount],[PubTime],[AddTime],[Keywords],[Description],[VisitFile],[VisitUrl]) values(" +ColumnID +","+ IsAudit +",'"+ Title +"','"+ FontColor +"','"+ InfoPic +"','"+ Intro +"','"+ Content +"','"+ Author +"','"+ CopyFrom +"','"+ IsPic +"','"+ IsElite +"','"+ ViewCount +"','"+ PubTime +"','"+ System.DateTime.Now +"','"+ Keywords +"','"+ Description +"','"+ VisitFile +"','"+ VisitUrl +"')";
            Ralnelia_SqlHelper.ExecuteNonQuery(sql);//添加信息

            // Passes 0 after an insert, as InfoPage does, while the update on InfoPage passes the
            // row's ID.
            Ralnelia_Html.HtmlInfo(0);//创建信息静态
            // The column's first item triggers the full rebuild; later items only get their own
            // static page.
            if (HtmlCreate == 0)
            {
                Ralnelia_Html.gHtmlAll("InfoShow.aspx?ColumnID=" + ColumnID);//引发栏目所有重建
            }
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，信息添加成功！\\n');window.location.href='InfoShow.aspx?ColumnID=" + ColumnID + "';</script>");
        }
    }
}
