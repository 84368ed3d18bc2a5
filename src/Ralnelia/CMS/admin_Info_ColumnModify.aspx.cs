/*
 * Edits an existing column, identified by the ColumnID query value on both the first load and the
 * postback. The first load fills the form from the stored row and keeps the original parent in
 * OldParentID. Button1_Click compares that with the newly chosen parent and refuses moves that are
 * not allowed. It then recomputes depth and order, cleans the fields, checks sibling uniqueness
 * while ignoring the column itself, and writes the row back.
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
    public partial class admin_Info_ColumnModify : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected DropDownList ColumnType;
        /// <summary>
        /// Carries the parent loaded on the first request into the postback through the Label's
        /// view state.
        /// </summary>
        protected Label OldParentID;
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

            if (!IsPostBack)
            {
                // Button1_Click reads this value again, so the query string must still carry it on
                // postback.
                int ColumnID = Ralnelia_Function.RequestIsNumber("ColumnID");

                SqlDataReader dr = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] where [ColumnID]=" + ColumnID + "");
                if (dr.Read())
                {
                    ColumnType.SelectedValue = dr["ColumnType"].ToString();
                    sParentID.InnerHtml = Ralnelia_Info.ColumnDrop(System.Convert.ToInt32(dr["ParentID"].ToString()));
                    ColumnName.Text = Ralnelia_Function.OutputText(dr["ColumnName"].ToString());
                    ColumnDir.Text = dr["ColumnDir"].ToString();
                    sColumnTemplate.InnerHtml = Ralnelia_Info.TemplateDrop("ColumnTemplate", dr["ColumnTemplate"].ToString());
                    sInfoTemplate.InnerHtml = Ralnelia_Info.TemplateDrop("InfoTemplate", dr["InfoTemplate"].ToString());
                    Keywords.Text = Ralnelia_Function.OutputText(dr["Keywords"].ToString());
                    Description.Text = Ralnelia_Function.OutputText(dr["Description"].ToString());
                    OldParentID.Text = dr["ParentID"].ToString();//保存原来的上级ID
                }
                dr.Close();
                dr.Dispose();
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            int ColumnID = Ralnelia_Function.RequestIsNumber("ColumnID");
            int ParentID = System.Convert.ToInt32(Request["ParentID"].ToString());
            int OldParentID = System.Convert.ToInt32(this.OldParentID.Text);
            // Counts only the direct children of the column being edited.
            int childCount = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where [ParentID]=" + ColumnID + "");
            // Only this row is updated below, so moving a column that has children would leave
            // their stored Depth out of step with the new parent depth plus one. Staying under the
            // same parent is allowed whatever the child count.
            if (ParentID != OldParentID && childCount > 0)
            {
                Label1.Text ="想要改变上级栏目，先删除或修改自己的下级栏目";
                return;
            }
            // A column with children cannot change parent, so it can never be moved under one of
            // its own descendants; choosing itself is the only loop left to refuse.
            if (ParentID == ColumnID)
            {
                Label1.Text = "你的上级栏目不能为自己";
                return;
            }

            int Depth = 0;
            //调用获得排序值
            int OrderID = Ralnelia_Info.GetOrderID(ColumnID, ParentID);
            int ColumnType = System.Convert.ToInt32(this.ColumnType.SelectedValue);
            string ColumnName = Ralnelia_Function.InputText(this.ColumnName.Text);
            string ColumnDir = Ralnelia_Function.FileNameFilter(this.ColumnDir.Text); //过滤目录文件名
            string ColumnTemplate = Request["ColumnTemplate"].ToString().Replace("'", "''");
            string InfoTemplate = Request["InfoTemplate"].ToString().Replace("'", "''");
            string Keywords = Ralnelia_Function.InputText(this.Keywords.Text);
            Keywords = Keywords.Replace("，", ",").Replace("、", ",");
            string Description = Ralnelia_Function.InputText(this.Description.Text);
            Keywords = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Keywords) ,100);//过滤HTML，保持长度不大于100
            Description = Ralnelia_Function.stringCut(Ralnelia_Function.HTMLRemove(Description) ,200);//过滤HTML，保持长度不大于200

            if (ParentID != 0)
            {
                // Depth is recomputed from the chosen parent; for example, moving under a depth-2
                // column gives 3, and a parent of 0 keeps the column at 0.
                Depth = (int)Ralnelia_SqlHelper.ExecuteScalar("select [Depth] from [Ralnelia_Column] where [ColumnID]=" + ParentID + "") + 1;
            }
            if (Ralnelia_Info.SystemDirs.IndexOf(ColumnDir) > -1)
            {
                Label2.Text ="栏目目录重复或无法使用";
                return;
            }

            //检查栏目名称是否重复，栏目目录是否重复
            if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where [ParentID]=" + ParentID + " and [ColumnName]='" + ColumnName + "' and [ColumnID]<>" + ColumnID + "") > 0)
            {
                Label1.Text = "栏目名称重复";
                return;
            }
            // Both duplicate checks skip the column's own row, so saving it with an unchanged name
            // or directory is not reported as a duplicate.
            if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where [ParentID]=" + ParentID + " and [ColumnDir]='" + ColumnDir + "' and [ColumnID]<>" + ColumnID + "") > 0)
            {
                Label2.Text = "栏目目录重复";
                return;
            }
            //执行栏目修改
            string sql = "update [Ralnelia_Column] set [ParentID]=" + ParentID + ",[Depth]=" + Depth + ",[OrderID]=" + OrderID + ",[ColumnType]=" + ColumnType + ",[ColumnName]='" + ColumnName + "',[ColumnDir]='" + ColumnDir + "',[ColumnTemplate]='" + ColumnTemplate + "',[InfoTemplate]='" + InfoTemplate + "',[Keywords]='" + Keywords + "',[Description]='" + Description + "' where [ColumnID]=" + ColumnID +"";
            // The update rewrites ParentID, Depth and OrderID even when the parent is unchanged.
            Ralnelia_SqlHelper.ExecuteNonQuery(sql);
            Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n恭喜您，\"修改网站栏目\"操作成功！\\n');window.location.href='ColumnShow.aspx';</script>");
        }
    }
}
