/*
 * Creates a site column from a form. Page_Load writes the parent picker and the two template
 * pickers into table cells as raw HTML on each request, so Button1_Click reads those three values
 * from Request instead of from server controls. Button1_Click works out depth and order, cleans
 * and trims the text fields, and refuses a reserved or duplicate directory or a duplicate name
 * under the same parent. It then inserts the row and sends the browser to the column list.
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
    public partial class admin_Info_ColumnAdd : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected DropDownList ColumnType;
        protected HtmlTableCell sParentID;
        protected TextBox ColumnName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Label Label1;
        protected TextBox ColumnDir;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected Label Label2;
        protected HtmlTableCell sColumnTemplate;
        protected HtmlTableCell sInfoTemplate;
        protected TextBox Keywords;
        protected TextBox Description;
        protected Button Button1;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {//防止在iframe外执行
            Ralnelia_System.security_ifrm();
            Ralnelia_Version.Copyright();

            // Preselects 0, the value that Button1_Click treats as having no parent.
            sParentID.InnerHtml = Ralnelia_Info.ColumnDrop(0);
            sColumnTemplate.InnerHtml = Ralnelia_Info.TemplateDrop("ColumnTemplate", "/Template/ralnelia_list.html");
            sInfoTemplate.InnerHtml = Ralnelia_Info.TemplateDrop("InfoTemplate", "/Template/ralnelia_end.html");

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            int ParentID = System.Convert.ToInt32(Request["ParentID"].ToString());
            // A column without a parent stays at depth 0.
            int Depth = 0;
            //调用获得排序值
            int OrderID = Ralnelia_Info.GetOrderID(ParentID);
            int ColumnType = System.Convert.ToInt32(this.ColumnType.SelectedValue);
            string ColumnName = Ralnelia_Function.InputText(this.ColumnName.Text);
            string ColumnDir = Ralnelia_Function.FileNameFilter(this.ColumnDir.Text); //过滤目录文件名
            string ColumnTemplate = Request["ColumnTemplate"].ToString().Replace("'", "''");
            string InfoTemplate = Request["InfoTemplate"].ToString().Replace("'", "''");
            string Keywords = Ralnelia_Function.InputText(this.Keywords.Text);
            // Full-width and enumeration commas become ASCII commas so that all keywords share one
            // separator; for example "a，b、c" becomes "a,b,c".
            Keywords = Keywords.Replace("，", ",").Replace("、", ",");
            string Description = Ralnelia_Function.InputText(this.Description.Text);
            Keywords = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Keywords) ,100);//过滤HTML，保持长度不大于100
            Description = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Description) ,200);//过滤HTML，保持长度不大于200

            if (ParentID != 0)
            {
                // Depth is one more than the parent's stored depth; for example, a parent at depth
                // 1 gives 2.
                Depth = (int)Ralnelia_SqlHelper.ExecuteScalar("select [Depth] from [Ralnelia_Column] where [ColumnID]=" + ParentID + "") + 1;
            }
            // Reserved directory names are refused before any database lookup, even when no column
            // uses them yet.
            if (Ralnelia_Info.SystemDirs.IndexOf(ColumnDir) > -1)
            {
                Label2.Text ="栏目目录重复或无法使用";
                return;
            }

            //检查栏目名称和栏目目录是否重复
            if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where [ParentID]=" + ParentID + " and [ColumnName]='" + ColumnName + "'") > 0)
            {
                Label1.Text = "栏目名称重复";
                return;
            }
            // Names and directories only need to be unique among siblings, so the same directory
            // under another parent passes.
            if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where [ParentID]=" + ParentID + " and [ColumnDir]='" + ColumnDir + "'") > 0)
            {
                Label2.Text = "栏目目录重复或无法使用";
                return;
            }

            //执行栏目添加
            string sql = "insert into [Ralnelia_Column]([ParentID],[Depth],[OrderID],[ColumnType],[ColumnName],[ColumnDir],[ColumnTemplate],[InfoTemplate],[Keywords],[Description]) values(" + ParentID + "," + Depth + "," + OrderID + "," + ColumnType + ",'" + ColumnName + "','" + ColumnDir + "','" + ColumnTemplate + "','" + InfoTemplate + "','" + Keywords + "','" + Description + "')";
            Ralnelia_SqlHelper.ExecuteNonQuery(sql);
            // The script is written ahead of the page markup; the browser shows the success alert
            // and then loads ColumnShow.aspx.
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，\"添加网站栏目\"操作成功！\\n');window.location.href='ColumnShow.aspx';</script>");
        }
    }
}
