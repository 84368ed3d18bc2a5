/*
 * Edits a column that holds a single item rather than a list. The first load fills the form from
 * the column's newest item, or defaults the title to the column name when none exists, and keeps
 * that item's ID in the InfoID label. Button1_Click inserts a new item when the ID is 0 and
 * otherwise updates that row, then regenerates static output.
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
    public partial class admin_Info_InfoPage : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl pTitle;
        protected TextBox Title;
        protected RequiredFieldValidator RequiredFieldValidator1;
        /// <summary>
        /// Holds the loaded item's ID across the postback through view state; Button1_Click treats
        /// 0 as no item existing yet.
        /// </summary>
        protected Label InfoID;
        protected TextBox Content;
        protected TextBox Keywords;
        protected TextBox Description;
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
                pTitle.InnerHtml = ColumnName + "<a href=\"javascript:igoto();\" onclick=\"javascript:iurl('InfoIndex.aspx');return false;\">返回上一级▲</a>";

                // Rows are sorted newest first and only the first is read, so if a column holds
                // several items, the one with the highest InfoID is edited.
                SqlDataReader dr = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Info] where [ColumnID]=" + ColumnID + " order by [InfoID] DESC");
                if (dr.Read())
                {
                    Title.Text = Ralnelia_Function.OutputText(dr["Title"].ToString());
                    Content.Text = Ralnelia_Function.OutputText(dr["Content"].ToString());
                    Keywords.Text = Ralnelia_Function.OutputText(dr["Keywords"].ToString());
                    Description.Text = Ralnelia_Function.OutputText(dr["Description"].ToString());
                    InfoID.Text = dr["InfoID"].ToString();
                }
                else
                {
                    Title.Text = ColumnName; //默认栏目名称
                }
                dr.Close();
                dr.Dispose();
            }
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            // ColumnID must still be in the query string on postback, because the insert uses it.
            int ColumnID = Ralnelia_Function.RequestIsNumber("ColumnID");
            int InfoID = System.Convert.ToInt32(this.InfoID.Text);
            string Title = Ralnelia_Function.InputText(this.Title.Text);
            string Content = Ralnelia_Function.InputText(this.Content.Text);
            string Keywords = Ralnelia_Function.InputText(this.Keywords.Text);
            string Description = Ralnelia_Function.InputText(this.Description.Text);
            if (InfoID == 0)
            {//添加单页
                // Only these fields get values; PubTime and AddTime both receive the current time.
                string sql = "insert into [Ralnelia_Info]([ColumnID],[Title],[Content],[PubTime],[AddTime],[Keywords],[Description],[VisitFile],[VisitUrl]) values(" + ColumnID + ",'" + Title + "','" + Content + "','" + System.DateTime.Now + "','" + System.DateTime.Now + "','" + Keywords + "','" + Description + "','','')";
                Ralnelia_SqlHelper.ExecuteNonQuery(sql);//添加信息

                Ralnelia_Html.HtmlInfo(0);//创建信息静态
                // A new item rebuilds everything for this panel, while an edit below regenerates
                // only that item's page.
                Ralnelia_Html.gHtmlAll("InfoIndex.aspx");//引发栏目所有重建
                Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，单页更新成功！\\n');window.location.href='InfoIndex.aspx';</script>");
                return;
            }
            // ColumnID is not part of the update; the row is picked by InfoID alone.
            string sql1 = "update [Ralnelia_Info]  set [Title]='" + Title + "',[Content]='" + Content + "',[Keywords]='" + Keywords + "',[Description]='" + Description + "' where [InfoID]=" + InfoID + "";
            Ralnelia_SqlHelper.ExecuteNonQuery(sql1);//更新数据库
            Ralnelia_Html.HtmlInfo(InfoID); //调用创建单页静态页面
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，单页更新成功！\\n');window.location.href='InfoIndex.aspx';</script>");
        }
    }
}
