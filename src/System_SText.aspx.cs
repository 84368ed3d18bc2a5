/*
 * Lets an admin view and overwrite one of two text files under /xml. The file is qtags.config when
 * "act" is absent or "tags", and qwords.config for any other value. On first load Page_Load puts
 * the chosen file into TextBox1. Button1_Click makes the same choice again, passes the text
 * through Ralnelia_Function.InputText, writes it back, then alerts and redirects to mainHome.aspx.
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
using System.Text;
using System.IO;

public partial class admin_System_SText : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string iAct = "tags";
            if (Request["act"] != null)
            {
                iAct = Request["act"].ToString();
            }
            // string.Compare is case-sensitive here, so an act of "Tags" selects the keywords
            // file.
            if (string.Compare("tags", iAct) == 0)
            {

                iTitle.InnerHtml = "Tags标签&nbsp;&nbsp;<a href=\"javascript:tGoto();\" onclick=\"javascript:tRedirect('../mainHome.aspx');return false;\">返回上一级▲</a>";
                TextBox1.Text = TxtRead("/xml/qtags.config");

            }
            else
            {
                iTitle.InnerHtml = "关键词&nbsp;&nbsp;<a href=\"javascript:tGoto();\" onclick=\"javascript:tRedirect('../mainHome.aspx');return false;\">返回上一级▲</a>";
                TextBox1.Text = TxtRead("/xml/qwords.config");
            }
        }





    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        // act is read from the request again instead of being stored, so the postback must carry
        // the same act value to save into the file that was displayed.
        string iAct = "tags";
        if (Request["act"] != null)
        {
            iAct = Request["act"].ToString();
        }

        string aimText = Ralnelia_Function.InputText(TextBox1.Text);

        if (string.Compare("tags", iAct) == 0)
        {
            //修改Tags标签
            TxtCreate(aimText, "/xml/qtags.config");
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，Tags标签更新成功！\\n');window.location.href='../mainHome.aspx';</script>");
        }
        else
        {
            //修改Tags关键词
            TxtCreate(aimText, "/xml/qwords.config");
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，关键词更新成功！\\n');window.location.href='../mainHome.aspx';</script>");
        }
    }

    //Txt转换专用方法
    private static string TxtRead(string filePath)
    {
        // This text is returned when the path is empty or reading fails; exceptions are swallowed,
        // so the message ends up in the text box.
        string t = "模板不存在!";
        try
        {
            if (string.Compare(filePath, "") != 0)
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(System.Web.HttpContext.Current.Server.MapPath(filePath), System.Text.Encoding.GetEncoding("utf-8")))
                {
                    t = sr.ReadToEnd();
                }
                // Every "\n" is swapped for the marker 【■▲■】, so the returned text has no line
                // feeds; any "\r" characters stay in place.
                t = t.Replace("\n", "【■▲■】");
            }
        }
        catch (Exception)
        {
        }
        return t;
    }

    //创建txt上传文件
    private static void TxtCreate(string fileContent, string filePath)
    {
        // The folder is everything before the last slash, e.g. "/xml/qtags.config" gives "/xml",
        // which is created if it does not exist.
        string fileFolder = filePath.Substring(0, filePath.LastIndexOf("/"));
        if (!Directory.Exists(HttpContext.Current.Server.MapPath(fileFolder)))
        {
            Directory.CreateDirectory(HttpContext.Current.Server.MapPath(fileFolder));
        }
        try
        {
            // The false argument overwrites the file rather than appending to it.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(System.Web.HttpContext.Current.Server.MapPath(filePath), false, System.Text.Encoding.GetEncoding("utf-8"));
            sw.Write(fileContent);
            sw.Flush();
            sw.Close();
        }
        catch (Exception ex)
        {
            // Ending the response here means the caller's success alert is never sent.
            HttpContext.Current.Response.Write("SText_A01<br/>" + ex.Message);
            HttpContext.Current.Response.End();
        }
    }
}
