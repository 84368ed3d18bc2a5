/*
 * Builds the HTML fragments for a content site's admin screens and makes the data changes behind
 * them, covering the column tree, info items, outside links, labels and template files. The
 * methods are static and run inside an ASP.NET request through HttpContext.Current. They read and
 * write SQL tables through Ralnelia_SqlHelper and return markup as one concatenated string for the
 * page to emit. The column code treats the columns as one flat list sorted by OrderID, where each
 * column is followed directly by its whole subtree and Depth and ParentID give its place.
 * GetOrderID, ColumnDel and ColumnSort renumber OrderID to keep that layout, relying on
 * GetOrderID_Rec to find where a subtree ends. A failure inside a try block writes a short code
 * and the exception message to the response and ends it.
 */
namespace Ralnelia.CMS
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Data.SqlClient;
    using System.IO;
    using System.Text;


    /// <summary>
    /// Holder for static helpers with no instance state; the only shared mutable value is the
    /// public static SystemDirs string.
    /// </summary>
    public class Ralnelia_Info
    {

        public Ralnelia_Info()
        {

        }

        /// <summary>
        /// Renders the column tree as a table for the info section. There is one row per column, in
        /// OrderID then ColumnID order, so children appear under their parent. Each row has tree
        /// images, the number of Ralnelia_Info rows in the column, and action links chosen by
        /// ColumnType. Each row runs extra count queries while the reader is still open.
        /// </summary>
        public static String InfoIndex()
        {
            String thisStr = "";
            try
            {
                thisStr += "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" style=\"width:100%;\">";

                thisStr += "<tr onmouseover=\"bgColor='#e8eaeb';\" onmouseout=\"bgColor='#FFFFFF';\" >";
                thisStr += "<td class=\"stitle\" >名称</td>";
                thisStr += "<td class=\"stitle\">操作</td>";
                thisStr += "</tr>";
                
                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader("SELECT  * FROM [Ralnelia_Column] ORDER BY  [OrderID],[ColumnID]");
                while (myReader.Read())
                {
                    thisStr += "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\"  style=\"cursor:pointer;\">\n";
                    String lineStr = "";
                    // Depth 0 gets no connector. Depth d draws d−1 line.gif images and then one
                    // end.gif, so depth 3 gives line, line, end.
                    if (Convert.ToInt32(myReader["Depth"].ToString()) > 0)
                    {
                        for (int i = 1; i < Convert.ToInt32(myReader["Depth"].ToString()); i++)
                        {
                            lineStr += "<img src=\"../skin/tree/line.gif\"  border=\"0\" align=\"absmiddle\" />";
                        }
                        lineStr += "<img src=\"../skin/tree/end.gif\"  border=\"0\" align=\"absmiddle\" />";
                    }
                    // A column that some row names as its ParentID gets more.gif, otherwise
                    // page.gif; this costs one count query per row.
                    if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) From [Ralnelia_Column] where [ParentID]=" + Convert.ToInt32(myReader["ColumnID"].ToString())) > 0)
                    {
                        lineStr += "<img src=\"../skin/tree/more.gif\"  border=\"0\" />";
                    }
                    else
                    {
                        lineStr += "<img src=\"../skin/tree/page.gif\"  border=\"0\"  />";
                    }

                    // These rows show the name with no link and no count, and the action cell
                    // stays empty.
                    if (Convert.ToInt32(myReader["ColumnType"].ToString()) == 1)//隐藏栏目
                    {
                        thisStr += "<td class=\"srow\" ><img src=\"../skin/ColumnType" + myReader["ColumnType"].ToString() + ".gif\"  border=\"0\" align=\"absmiddle\" />" + lineStr + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "</td>\n";
                        thisStr += "<td class=\"srow\" >&nbsp;</td>\n";
                    }
                    else if (Convert.ToInt32(myReader["ColumnType"].ToString()) == 3)//单页
                    {
                        // Number of info rows filed under this column, shown in brackets after the
                        // name.
                        int infonum = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Info] where [ColumnID]=" + Convert.ToInt32(myReader["ColumnID"].ToString()));
                        // An empty VisitURL gives a placeholder igoto link; otherwise the URL is
                        // attribute-encoded and opened in a new window.
                        if (String.Compare("", myReader["VisitURL"].ToString()) == 0)
                        {
                            thisStr += "<td class=\"srow\" ><img src=\"../skin/ColumnType" + myReader["ColumnType"].ToString() + ".gif\"  border=\"0\" align=\"absmiddle\" />" + lineStr + "<a href=\"javascript:igoto();\">" + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "</a>&nbsp;(" + infonum + ")</td>\n";

                        }
                        else
                        {
                            thisStr += "<td class=\"srow\" ><img src=\"../skin/ColumnType" + myReader["ColumnType"].ToString() + ".gif\"  border=\"0\" align=\"absmiddle\" />" + lineStr + "<a href=\"" + HttpUtility.HtmlAttributeEncode(myReader["VisitURL"].ToString()) + "\" target=\"_blank\">" + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "</a>&nbsp;(" + infonum + ")</td>\n";

                        }
                        // Type 3 actions: one posts back with cColumnID, the other opens
                        // InfoPage.aspx for the column instead of the list and add pages used by
                        // other types.
                        thisStr += "<td class=\"srow\" ><a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?cColumnID=" + myReader["ColumnID"].ToString() + "');return false;\" >生成</a><a href=\"javascript:igoto();\" onClick=\"javascript:iurl('InfoPage.aspx?ColumnID=" + myReader["ColumnID"].ToString() + "');return false;\" >更新</a></td>\n";
                    }
                    else
                    {
                        // Every ColumnType other than 1 and 3 takes this branch, with the same
                        // name cell as type 3.
                        int infonum = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Info] where [ColumnID]=" + Convert.ToInt32(myReader["ColumnID"].ToString()));
                        if (String.Compare("", myReader["VisitUrl"].ToString()) == 0)
                        {
                            thisStr += "<td class=\"srow\" ><img src=\"../skin/ColumnType" + myReader["ColumnType"].ToString() + ".gif\"  border=\"0\" align=\"absmiddle\" />" + lineStr + "<a href=\"javascript:igoto();\">" + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "</a>&nbsp;(" + infonum + ")</td>\n";

                        }
                        else
                        {
                            thisStr += "<td class=\"srow\" ><img src=\"../skin/ColumnType" + myReader["ColumnType"].ToString() + ".gif\"  border=\"0\" align=\"absmiddle\" />" + lineStr + "<a href=\"" + HttpUtility.HtmlAttributeEncode(myReader["VisitUrl"].ToString()) + "\" target=\"_blank\">" + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "</a>&nbsp;(" + infonum + ")</td>\n";

                        }
                        // Actions for these columns: the same cColumnID postback, plus links to
                        // InfoShow.aspx and InfoAdd.aspx for the column.
                        thisStr += "<td class=\"srow\" ><a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?cColumnID=" + myReader["ColumnID"].ToString() + "');return false;\" >生成</a><a href=\"javascript:igoto();\" onClick=\"javascript:iurl('InfoShow.aspx?ColumnID=" + myReader["ColumnID"].ToString() + "');return false;\" >管理</a><a href=\"javascript:igoto();\" onClick=\"javascript:iurl('InfoAdd.aspx?ColumnID=" + myReader["ColumnID"].ToString() + "');return false;\" >添加</a></td>\n";
                    }
                    thisStr += "</tr>\n";
                }
                // The reader is closed only after the loop; the per-row scalar queries above ran
                // while it was still open.
                myReader.Close();
                myReader.Dispose();
                thisStr += "</table>\n";
            }
            catch (Exception ex)
            {
                // Response.End aborts the request, so the return below is not reached after an
                // error.
                HttpContext.Current.Response.Write("本站信息<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }

        /// <summary>
        /// Maps the virtual path to disk and returns the whole file decoded as UTF-8; a missing
        /// file or bad path ends the response with code Inf_B01.
        /// </summary>
        public static String TemplateRead(String TemplatePath)
        {
            String tStr = "";
            try
            {
                StreamReader sr = new StreamReader(HttpContext.Current.Server.MapPath(TemplatePath), Encoding.GetEncoding("utf-8"));
                tStr = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_B01<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return tStr;
        }

        /// <summary>
        /// Writes mTemplateContent to file mTemplateName inside virtual folder mTemplateDir,
        /// replacing any existing file because append is false. The folder is created before the
        /// try block, so an error while creating it reaches the caller instead of being written as
        /// Inf_B02.
        /// </summary>
        public static void TemplateAdd(String mTemplateDir, String mTemplateName, String mTemplateContent)
        {

            if (!Directory.Exists(HttpContext.Current.Server.MapPath(mTemplateDir)))
            {
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(mTemplateDir));
            }
            try
            {
                StreamWriter sw = new StreamWriter(HttpContext.Current.Server.MapPath(mTemplateDir) + mTemplateName, false, Encoding.GetEncoding("utf-8"));
                sw.Write(mTemplateContent);
                sw.Flush();
                sw.Close();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_B02<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// Same write as the other overload, but it takes one full virtual path and derives the
        /// folder from it.
        /// </summary>
        public static void TemplateAdd(String mTemplateContent, String mTemplatePath)
        {
            // The folder is the text before the last '/', so "/Template/skin/a.css" gives
            // "/Template/skin". A path without '/' makes Substring throw here, outside the try, so
            // the exception reaches the caller.
            String mTemplateDir = mTemplatePath.Substring(0, mTemplatePath.LastIndexOf("/"));
            if (!Directory.Exists(HttpContext.Current.Server.MapPath(mTemplateDir)))
            {
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(mTemplateDir));
            }
            try
            {
                StreamWriter sw = new StreamWriter(HttpContext.Current.Server.MapPath(mTemplatePath), false, Encoding.GetEncoding("utf-8"));
                sw.Write(mTemplateContent);
                sw.Flush();
                sw.Close();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_B02<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// Lists the .html files directly in /Template/, not in subfolders, with size, last write
        /// time and delete, copy and modify links. It then uses GetCss to append rows for every
        /// .css file found anywhere below /Template/, all in one table.
        /// </summary>
        public static String TemplateList()
        {
            String thisStr = "";
            try
            {
                String tTemplateDir = "/Template/";
                DirectoryInfo dinfo = new DirectoryInfo(HttpContext.Current.Server.MapPath(tTemplateDir));
                FileInfo[] rgFiles = dinfo.GetFiles("*.html");

                thisStr += "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" style=\"width:100%;\">";
                thisStr += "<tr onmouseover=\"bgColor='#e8eaeb';\" onmouseout=\"bgColor='#FFFFFF';\" >";
                thisStr += "<td class=\"stitle\" >文件名称</td>";
                thisStr += "<td class=\"stitle\" >文件大小</td>";
                thisStr += "<td class=\"stitle\" >修改时间</td>";
                thisStr += "<td class=\"stitle\" >操作</td>";
                thisStr += "</tr>";


                foreach (FileInfo fileinfo in rgFiles)
                {
                    thisStr += "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\"  style=\"cursor:pointer;\">\n";
                    // The link text and target are the web path /Template/ plus the file name, the
                    // same value passed as delFile, copyFile and tPath below.
                    thisStr += "<td class=\"srow\"><a href=\"" + tTemplateDir + fileinfo.Name + "\" target=\"_blank\">" + tTemplateDir + fileinfo.Name + "</a></td>\n";
                    thisStr += "<td class=\"srow\">" + Ralnelia_Function.FileSizeFormat(fileinfo.Length) + "</td>\n";
                    thisStr += "<td class=\"srow\">" + fileinfo.LastWriteTime.ToString() + "</td>\n";

                    thisStr += "<td class=\"srow\" >";
                    // Deleting an .html template goes through the itip confirmation, while the
                    // .css rows built by GetCss call iurl directly.
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:itip('确定要删除该模板？','?delFile=" + tTemplateDir + fileinfo.Name + "');return false;\" >删除</a>";
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?copyFile=" + tTemplateDir + fileinfo.Name + "');return false;\" >复制</a>";
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('TemplateModify.aspx?tPath=" + tTemplateDir + fileinfo.Name + "');return false;\" >修改</a>";
                    thisStr += "</td>\n";
                    thisStr += "</tr>\n";
                }
                // CSS rows go after all .html rows and before the table closes; the empty first
                // argument is the accumulator GetCss starts from.
                thisStr += GetCss("", dinfo, tTemplateDir);
                thisStr += "</table>\n";

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_B03<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }

        /// <summary>
        /// Depth-first walk that returns table rows for .css files. Each subfolder's rows are
        /// collected first and this folder's own files come after, so deeper folders appear before
        /// their parents. returnStr is the accumulator the rows are appended to, and every call
        /// here starts it empty.
        /// </summary>
        private static String GetCss(String returnStr, DirectoryInfo mFolder, String mDir)
        {
            foreach (DirectoryInfo mChildfolder in mFolder.GetDirectories())
            {
                // The recursion has no depth limit and stops at folders with no subfolders.
                returnStr += GetCss("", mChildfolder, mDir);
            }
            foreach (FileInfo fileinfo in mFolder.GetFiles("*.css"))
            {
                // Turns the physical folder path into a web path by switching to forward slashes,
                // keeping everything from the first occurrence of mDir, and adding a trailing
                // slash. "D:/site/Template/skin/blue" with mDir "/Template/" gives
                // "/Template/skin/blue/". If mDir does not occur, IndexOf returns -1 and Substring
                // throws, which TemplateList reports as Inf_B03.
                String rStr = mFolder.FullName.Replace("\\", "/");
                rStr = rStr.Substring(rStr.IndexOf(mDir), rStr.Length - rStr.IndexOf(mDir)) + "/";
                returnStr += "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\"  style=\"cursor:pointer;\">\n";
                returnStr += "<td class=\"srow2\"><a href=\"" + rStr + fileinfo.Name + "\" target=\"_blank\">" + rStr + fileinfo.Name + "</a></td>\n";
                returnStr += "<td class=\"srow2\">" + Ralnelia_Function.FileSizeFormat(fileinfo.Length) + "</td>\n";
                returnStr += "<td class=\"srow2\">" + fileinfo.LastWriteTime.ToString() + "</td>\n";

                returnStr += "<td class=\"srow2\" >";
                returnStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?delFile=" + rStr + fileinfo.Name + "');return false;\" >删除</a>";
                returnStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?copyFile=" + rStr + fileinfo.Name + "');return false;\" >复制</a>";
                returnStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('TemplateModify.aspx?tPath=" + rStr + fileinfo.Name + "');return false;\" >修改</a>";
                returnStr += "</td>";

                returnStr += "</tr>\r\n";
            }
            return returnStr;
        }

        /// <summary>
        /// Builds a select, named and identified by selectName, listing the top-level .html files
        /// in /Template/. Option values are the full web path, such as /Template/index.html, while
        /// the option text is just the file name. currentTemplateType is compared with that full
        /// path to mark the selected option, and an empty value selects the leading blank prompt
        /// instead.
        /// </summary>
        public static String TemplateDrop(String selectName, String currentTemplateType)
        {
            String thisStr = "";
            try
            {
                thisStr += "<select name=\"" + selectName + "\" id=\"" + selectName + "\">";
                if (String.Compare(currentTemplateType, "") == 0)
                {
                    thisStr += "<option value=\"\" selected=\"selected\">请选择模板文件</option>";
                }
                else
                {
                    thisStr += "<option value=\"\">请选择模板文件</option>";
                }



                String tTemplateDir = "/Template/";
                DirectoryInfo dinfo = new DirectoryInfo(HttpContext.Current.Server.MapPath(tTemplateDir));
                FileInfo[] rgFiles = dinfo.GetFiles("*.html");
                foreach (FileInfo fileinfo in rgFiles)
                {
                    // Exact string comparison: a stored value that differs in case or lacks the
                    // /Template/ prefix marks no option, and the browser then shows the first one.
                    if (String.Compare(tTemplateDir + fileinfo.Name, currentTemplateType) == 0)
                    {
                        thisStr += "<option value=\"" + tTemplateDir + fileinfo.Name + "\" selected=\"selected\">" + fileinfo.Name + "</option>";
                    }
                    else
                    {
                        thisStr += "<option value=\"" + tTemplateDir + fileinfo.Name + "\">" + fileinfo.Name + "</option>";
                    }
                }
                thisStr += "</select>";

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_B04<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }

        /// <summary>
        /// Renders a select named ParentID for choosing a parent column. Option 0 means top level,
        /// then every column follows in tree order, indented by its Depth. The option whose
        /// ColumnID equals currentID is preselected, and currentID 0 selects the top-level option.
        /// </summary>
        public static String ColumnDrop(int currentID)
        {
            String thisStr = "";
            try
            {
                thisStr += "<select name=\"ParentID\" id=\"ParentID\">";
                if (currentID == 0)
                {
                    thisStr += "<option value=\"0\" selected=\"selected\">无（做为一级栏目）</option>";
                }
                else
                {
                    thisStr += "<option value=\"0\">无（做为一级栏目）</option>";
                }
                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] order by [OrderID],[ColumnID]");
                while (myReader.Read())
                {
                    String lineStr = "";
                    if (Convert.ToInt32(myReader["Depth"].ToString()) > 0)
                    {
                        // Builds Depth copies of a two-space-and-bar unit, removes the last
                        // character (the final bar) and appends a branch mark. Depth 2 gives two
                        // spaces, a bar, two spaces, then the branch and a space.
                        for (int i = 0; i < Convert.ToInt32(myReader["Depth"].ToString()); i++)
                        {
                            lineStr += "&nbsp;&nbsp;│";
                        }
                        lineStr = lineStr.Substring(0, lineStr.Length - 1);
                        lineStr += "├&nbsp;";
                    }
                    if (Convert.ToInt32(myReader["ColumnID"].ToString()) == currentID)
                    {
                        thisStr += "<option value=\"" + myReader["ColumnID"].ToString() + "\" selected=\"selected\">&nbsp;&nbsp;&nbsp;&nbsp;" + lineStr + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "</option>";
                    }
                    else
                    {
                        thisStr += "<option value=\"" + myReader["ColumnID"].ToString() + "\" >&nbsp;&nbsp;&nbsp;&nbsp;" + lineStr + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "</option>";
                    }
                }
                myReader.Close();
                myReader.Dispose();
                thisStr += "</select>";
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C01<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }


        /// <summary>
        /// Makes room for a new column as the last child of mParentID and returns its OrderID.
        /// GetOrderID_Rec gives the OrderID of the last row in the parent's subtree, or the table's
        /// highest for 0, and every row after it moves up one to free the next slot. If the subtree
        /// ends at 5 and rows 6 and 7 exist, they become 7 and 8 and the result is 6. An empty
        /// table gives 1.
        /// </summary>
        public static int GetOrderID(int mParentID)
        {
            int thisRst = 0;
            try
            {
                thisRst = GetOrderID_Rec(mParentID);
                // This only reserves the slot; no column row is inserted here.
                Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]+1 where [OrderID]>" + thisRst);
                thisRst += 1;

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C02<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisRst;

        }

        /// <summary>
        /// Computes the OrderID a column should get under parent mParentID, shifting the rows
        /// between its old and new position to close the old gap and open the new one. The column's
        /// own row is not written here; the caller receives the value as the return.
        /// </summary>
        public static int GetOrderID(int mColumnID, int mParentID)
        {
            int thisRst = 0;
            try
            {
                int toColumnOrder = GetOrderID_Rec(mParentID);//获取待移动栏目栏目树结构最大值
                int columnOrder = (int)Ralnelia_SqlHelper.ExecuteScalar("select [OrderID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID);//获取当前栏目编号
                int oldColumnParentID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [ParentID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID);
                if (oldColumnParentID == mParentID | columnOrder == toColumnOrder)//情况1[本次移动不改变栏目树结构/(或移动至同一父结点下，或移动至自己)] 情况2[栏目序号不变]
                {
                    thisRst = columnOrder;
                }
                else if (columnOrder < toColumnOrder)//情况3[栏目序号变大]
                {
                    // Moving later: rows after the old slot, up to and including toColumnOrder,
                    // move down one, and the column takes toColumnOrder. A column at 3 with a
                    // target subtree ending at 7 makes rows 4–7 become 3–6 and the result 7,
                    // directly after the new parent's last descendant.
                    thisRst = toColumnOrder;
                    Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]-1 where [OrderID]>" + columnOrder + " and [OrderID]<" + (toColumnOrder + 1));
                }
                else if (columnOrder > toColumnOrder)//情况4[栏目序号变小]
                {
                    // Moving earlier: rows strictly between toColumnOrder and the old slot move up
                    // one, and the column takes the slot right after the target subtree. A column
                    // at 9 with a target subtree ending at 4 makes rows 5–8 become 6–9 and the
                    // result 5.
                    thisRst = toColumnOrder + 1;
                    Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]+1 where [OrderID]>" + toColumnOrder + " and [OrderID]<" + columnOrder);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C02<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisRst;

        }

        /// <summary>
        /// Returns the OrderID of the last row in the subtree rooted at mParentID, relying on each
        /// subtree occupying a contiguous OrderID run. It follows the highest-ordered child down
        /// level by level until it reaches a column with no children, and returns that column's
        /// OrderID. A childless column returns its own, and mParentID 0 stands for all columns, so
        /// the table's highest OrderID is returned.
        /// </summary>
        private static int GetOrderID_Rec(int mParentID)
        {
            int thisRst = 0;
            try
            {

                if (mParentID == 0)
                {
                    try
                    {
                        // If this read or its int cast throws, the empty catch leaves the result
                        // at 0, which is what lets GetOrderID start an empty table at 1.
                        thisRst = (int)Ralnelia_SqlHelper.ExecuteScalar("select top 1 [OrderID] from [Ralnelia_Column]  order by [OrderID] DESC");
                    }
                    catch { }
                }
                else
                {
                    if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where [ParentID]=" + mParentID) > 0)
                    {
                        // Parent 2 has children at OrderID 3 and 6, and the child at 6 has its
                        // last child at 8 with none below it. The recursion goes from 2 to the
                        // child at 6 to that last child and returns 8.
                        thisRst = GetOrderID_Rec((int)Ralnelia_SqlHelper.ExecuteScalar("select top 1 [ColumnID] from [Ralnelia_Column] where [ParentID]=" + mParentID + " order by [OrderID] DESC"));
                    }
                    else
                    {
                        // Leaf case: a column with no children is its own subtree end, so a new
                        // child goes directly after it.
                        thisRst = (int)Ralnelia_SqlHelper.ExecuteScalar("select [OrderID] from [Ralnelia_Column] where [ColumnID]=" + mParentID);
                    }
                }

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C02<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisRst;

        }

        /// <summary>
        /// Renders the column management table with the same tree images as InfoIndex, plus the
        /// ColumnID in brackets and links for moving up, moving down, deleting and editing each
        /// column.
        /// </summary>
        public static String ColumnList()
        {
            String thisStr = "";
            try
            {
                thisStr += "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" id=\"GridView1\" style=\"width:100%;\">";

                thisStr += "<tr onmouseover=\"bgColor='#e8eaeb';\" onmouseout=\"bgColor='#FFFFFF';\" >";
                thisStr += "<td class=\"stitle\" >名称</td>";
                thisStr += "<td class=\"stitle\" >操作</td>";
                thisStr += "</tr>";
                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader("SELECT  * FROM [Ralnelia_Column]  ORDER BY  [OrderID],[ColumnID]");

                while (myReader.Read())
                {
                    thisStr += "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\"  style=\"cursor:pointer;\">\n";
                    String lineStr = "";
                    if (Convert.ToInt32(myReader["Depth"].ToString()) > 0)
                    {
                        for (int i = 1; i < Convert.ToInt32(myReader["Depth"].ToString()); i++)
                        {
                            lineStr += "<img src=\"../skin/tree/line.gif\"  border=\"0\" align=\"absmiddle\" />";
                        }
                        lineStr += "<img src=\"../skin/tree/end.gif\"  border=\"0\" align=\"absmiddle\" />";
                    }
                    if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) From [Ralnelia_Column] where [ParentID]=" + Convert.ToInt32(myReader["ColumnID"].ToString())) > 0)
                    {
                        lineStr += "<img src=\"../skin/tree/more.gif\"  border=\"0\" />";
                    }
                    else
                    {
                        lineStr += "<img src=\"../skin/tree/page.gif\"  border=\"0\"  />";
                    }
                    thisStr += "<td class=\"srow\" ><img src=\"../skin/ColumnType" + myReader["ColumnType"].ToString() + ".gif\"  border=\"0\" align=\"absmiddle\" />" + lineStr + Ralnelia_Function.OutputText(myReader["ColumnName"].ToString()) + "&nbsp;(" + myReader["ColumnID"].ToString() + ")</td>\n";
                    thisStr += "<td class=\"srow\" >";
                    // SortStatus=1 and 2 feed ColumnSort, which treats 1 as up and any other value
                    // as down.
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?ColumnID=" + myReader["ColumnID"].ToString() + "&SortStatus=1');return false;\" >上移</a>";
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?ColumnID=" + myReader["ColumnID"].ToString() + "&SortStatus=2');return false;\" >下移</a>";
                    thisStr += "<span>|</span>";
                    // Deletion asks for confirmation through itip before requesting ?delID.
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:itip('确定要删除该栏目吗？','?delID=" + myReader["ColumnID"].ToString() + "');return false;\" >删除</a>";
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('ColumnModify.aspx?ColumnID=" + myReader["ColumnID"].ToString() + "');return false;\" >修改</a>";
                    thisStr += "</td>\n";
                    thisStr += "</tr>\n";
                }
                myReader.Close();
                myReader.Dispose();
                thisStr += "</table>\n";
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C03<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }

        /// <summary>
        /// Deletes a childless column and closes the OrderID gap it leaves. It then deletes the
        /// files named in InfoPic for the column's info rows, and finally the info rows themselves.
        /// </summary>
        public static void ColumnDel(int mColumnID)
        {
            try
            {
                // A column with children is refused with an alert and a redirect to
                // ColumnShow.aspx; Response.End stops the method here, so nothing below runs.
                if ((int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where [ParentID]=" + mColumnID) > 0)
                {
                    HttpContext.Current.Response.Write("<script language='javascript'>alert('\\n提示：\\n\\n请先删除本栏目的子栏目，然后在执行删除本栏目操作！\\n');window.location.href='ColumnShow.aspx';</script>");
                    HttpContext.Current.Response.End();
                }
                // Read before the delete, since the row is gone afterwards. Every later row then
                // moves down one so OrderID keeps no gap, and one slot is enough because a
                // childless column occupies exactly one.
                int myOrderID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [OrderID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID);
                Ralnelia_SqlHelper.ExecuteNonQuery("delete from [Ralnelia_Column] where [ColumnID]=" + mColumnID);
                Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]-1 where [OrderID] > " + myOrderID);
                
                // Picture paths are read here, before the Ralnelia_Info rows are deleted below,
                // since afterwards no row would name the files.
                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader("select [InfoPic] from [Ralnelia_Info] where [ColumnID]=" + mColumnID);
                while (myReader.Read())
                {
                    Ralnelia_Function.FileDelete(myReader["InfoPic"].ToString());
                }
                myReader.Close();
                myReader.Dispose();

                Ralnelia_SqlHelper.ExecuteNonQuery("delete from [Ralnelia_Info] where [ColumnID]=" + mColumnID);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;//Response.End 结束页面，不是错误
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C04<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// Swaps a column, together with its whole subtree, with its nearest sibling above
        /// (mSortStatus 1) or below (any other value). Both blocks are contiguous OrderID runs, so
        /// the swap is two range shifts in which each block moves by the size of the other.
        /// </summary>
        public static void ColumnSort(int mColumnID, int mSortStatus)
        {
            try
            {
                int myOrderID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [OrderID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID);
                int myParentID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [ParentID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID);
                if (mSortStatus == 1)
                {
                    int UpNearColumnID = 0;
                    try
                    {
                        // Nearest earlier sibling: same ParentID, with the highest OrderID below
                        // this column's. If the read or cast throws, UpNearColumnID stays 0, which
                        // leads to the already-first alert.
                        UpNearColumnID = (int)Ralnelia_SqlHelper.ExecuteScalar("select top 1 [ColumnID] from [Ralnelia_Column] where [ParentID]=" + myParentID + " and  [OrderID]<" + myOrderID + " order by [OrderID] DESC");
                    }
                    catch { }
                    if (UpNearColumnID != 0)
                    {
                        // Sizes and ID lists are all taken before either update, because
                        // AGetColumnID selects by OrderID range and would pick the wrong rows once
                        // one block has moved.
                        int numColumn = GetNum(mColumnID);
                        int numUpNearColumn = GetNum(UpNearColumnID);
                        String upColumnIDList = AGetColumnID(mColumnID);
                        String upNearColumnIDList = AGetColumnID(UpNearColumnID);
                        // Sibling block at 2–3 (size 2) and column block at 4–6 (size 3): the
                        // column's rows go to 2–4 and the sibling's rows to 5–6, keeping the run
                        // contiguous.
                        Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]-" + numUpNearColumn + " where [ColumnID] in (" + upColumnIDList + ")");
                        Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]+" + numColumn + " where [ColumnID] in (" + upNearColumnIDList + ")");
                    }
                    else
                    {
                        HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"此栏目已在最前面，无法移动\");window.location.href=\"ColumnShow.aspx\";</script>");
                        HttpContext.Current.Response.End();
                    }
                }
                else
                {
                    int DownNearColumnID = 0;
                    try
                    {
                        // Nearest later sibling: same ParentID, with the lowest OrderID above this
                        // column's; 0 after a failed read means there is none.
                        DownNearColumnID = (int)Ralnelia_SqlHelper.ExecuteScalar("select top 1 [ColumnID] from [Ralnelia_Column] where [ParentID]=" + myParentID + " and  [OrderID]>" + myOrderID + " order by [OrderID]");
                    }
                    catch { }
                    if (DownNearColumnID != 0)
                    {
                        int numColumn = GetNum(mColumnID);
                        int numDownNearColumn = GetNum(DownNearColumnID);
                        String downColumnIDList = AGetColumnID(mColumnID);
                        String downNearColumnIDList = AGetColumnID(DownNearColumnID);
                        // Mirror of moving up: a column block at 2–4 (size 3) and a sibling block
                        // at 5–6 (size 2) become 4–6 and 2–3.
                        Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]+" + numDownNearColumn + " where [ColumnID] in (" + downColumnIDList + ")");
                        Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [OrderID]=[OrderID]-" + numColumn + " where [ColumnID] in (" + downNearColumnIDList + ")");
                    }
                    else
                    {
                        HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"此栏目已在最后面，无法移动\");window.location.href=\"ColumnShow.aspx\";</script>");
                        HttpContext.Current.Response.End();
                    }
                }

            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;//Response.End 结束页面，不是错误
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C05<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// Returns a comma-separated list, such as "4,9,12", of the ColumnIDs in the subtree of
        /// mColumnID, itself included. It takes every row whose OrderID lies between the column's
        /// own and the end of its subtree. ColumnSort pastes the result into an SQL IN list.
        /// </summary>
        private static String AGetColumnID(int mColumnID)
        {
            String thisStr = "";
            try
            {
                int myOrderID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [OrderID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID);
                int myMaxOrderID = GetOrderID_Rec(mColumnID);
                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader("select [ColumnID]  from [Ralnelia_Column] where [OrderID] between " + myOrderID + " and " + myMaxOrderID);
                while (myReader.Read())
                {
                    thisStr += myReader["ColumnID"].ToString() + ",";
                }
                myReader.Close();
                myReader.Dispose();
                // Trims the trailing comma. With no matching row the string is empty, Substring(0,
                // -1) throws, and the catch ends the response with Inf_C05.
                thisStr = thisStr.Substring(0, thisStr.Length - 1);
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C05<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }

        /// <summary>
        /// Counts the rows in a column's subtree from OrderID alone: 1 plus the distance to the
        /// subtree's last OrderID. OrderID 4 with a subtree ending at 6 gives 3. This equals the
        /// real row count only while the subtree's OrderIDs are contiguous.
        /// </summary>
        private static int GetNum(int mColumnID)
        {
            int thisNum = 1;
            try
            {
                int myOrderID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [OrderID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID);
                int myMaxOrderID = GetOrderID_Rec(mColumnID);
                thisNum = thisNum + (myMaxOrderID - myOrderID);
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_C05<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisNum;
        }

        /// <summary>
        /// Renders one page of the Ralnelia_ALinks table, newest LinkID first, with delete and edit
        /// links, followed by a pager row from Ralnelia_Function.PageShow.
        /// </summary>
        public static String ALinkList(int currentPage)
        {
            String thisStr = "";
            try
            {
                int PageSize = 10;
                // Ceiling division: 23 links with PageSize 10 give (23 + 9) / 10 = 3 pages, and no
                // links give 0.
                int totalPage = ((int)Ralnelia_SqlHelper.ExecuteScalar("SELECT count(*) FROM [Ralnelia_ALinks]") + PageSize - 1) / PageSize;
                // Paging without row numbers: skip the first PageSize × (currentPage − 1) LinkIDs
                // in the same descending order, then take the next PageSize. Page 3 excludes the
                // top 20 and returns rows 21–30 of that order; page 1 uses TOP 0 and excludes
                // nothing.
                String thisSQL = "SELECT TOP " + PageSize + " * FROM [Ralnelia_ALinks] WHERE [LinkID] NOT IN (SELECT TOP " + PageSize * (currentPage - 1) + " [LinkID] FROM [Ralnelia_ALinks] ORDER BY [LinkID] DESC) ORDER BY  [LinkID] DESC";
                thisStr += "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" style=\"width:100%;\">";

                thisStr += "<tr>";
                thisStr += "<td class=\"stitle\" >名称</td>";
                thisStr += "<td class=\"stitle\" >描述</td>";
                thisStr += "<td class=\"stitle\" >操作</td>";
                thisStr += "</tr>\r\n";

                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader(thisSQL);
                while (myReader.Read())
                {
                    thisStr += "<tr onmouseover=\"bgColor='#f5f5f5';\" onmouseout=\"bgColor='#FFFFFF';\"  style=\"cursor:pointer;\">";
                    thisStr += "<td class=\"srow\"><a href=\"" + HttpUtility.HtmlAttributeEncode(myReader["LinkUrl"].ToString()) + "\" target=\"_blank\">" + Ralnelia_Function.OutputText(myReader["LinkName"].ToString()) + "</a></td>";
                    thisStr += "<td class=\"srow\">" + Ralnelia_Function.OutputText(myReader["LinkDes"].ToString()) + "</td>\n";
                    thisStr += "<td class=\"srow\" >";
                    // Delete and edit links both pass the current page number along with the
                    // LinkID.
                    thisStr += "<a href=\"javascript:iurl();\" onClick=\"javascript:itip('确定要删除该外链吗？','?Page=" + currentPage + "&delID=" + myReader["LinkID"].ToString() + "');return false;\" >删除</a>";
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('ALinkModify.aspx?Page=" + currentPage + "&LinkID=" + myReader["LinkID"].ToString() + "');return false;\" >修改</a>";
                    thisStr += "</td>";
                    thisStr += "</tr>\r\n";
                }
                myReader.Close();
                myReader.Dispose();


                thisStr += "<tr>";
                thisStr += "<td colspan=\"3\" class=\"spage\">";
                thisStr += Ralnelia_Function.PageShow("?", totalPage, currentPage);
                thisStr += "</td>";
                thisStr += "</tr>\r\n";


                thisStr += "</table>\n";

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("D07<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }


        /// <summary>
        /// Renders one page of 12 info items in column mColumnID, newest PubTime first with InfoID
        /// breaking ties. Each row shows recommended and picture markers, the view count and
        /// publish time, and delete, recommend or cancel, and edit links; a pager row follows.
        /// </summary>
        public static String InfoList(int mColumnID, int currentPage)
        {
            String thisStr = "";
            int PageSize = 12;
            try
            {
                // Same ceiling division as ALinkList, counted only over this column: 25 items give
                // (25 + 11) / 12 = 3 pages.
                int totalPage = ((int)Ralnelia_SqlHelper.ExecuteScalar("SELECT count(*) FROM [Ralnelia_Info] where [ColumnID]=" + mColumnID) + PageSize - 1) / PageSize;
                // The inner skip query repeats the column filter and the full ORDER BY of the
                // outer one; if either differed, pages would skip or repeat rows.
                String thisSQL = "SELECT TOP " + PageSize + " * FROM [Ralnelia_Info] WHERE [ColumnID]=" + mColumnID + " and ([InfoID] NOT IN (SELECT TOP " + PageSize * (currentPage - 1) + " [InfoID] FROM [Ralnelia_Info] where [ColumnID]=" + mColumnID + " ORDER BY [PubTime] DESC,[InfoID] DESC)) ORDER BY  [PubTime] DESC,[InfoID] DESC";

                thisStr += "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" style=\"width:100%;\">";
                thisStr += "<tr onmouseover=\"bgColor='#e8eaeb';\" onmouseout=\"bgColor='#FFFFFF';\" >";
                thisStr += "<td class=\"stitle\" >标题</td>";
                thisStr += "<td class=\"stitle\" >发布时间</td>";
                thisStr += "<td class=\"stitle\" >操作</td>";
                thisStr += "</tr>";
                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader(thisSQL);
                while (myReader.Read())
                {
                    thisStr += "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\"  style=\"cursor:pointer;\">\n";
                    String tElite = "";
                    // IsElite 1 and IsPic 1 each add a short coloured marker before the title; any
                    // other value adds none.
                    if (Convert.ToInt32(myReader["IsElite"].ToString()) == 1)
                    {
                        tElite += "<font color=\"#ff0000\">荐</font>&nbsp;&nbsp;";
                    }
                    String tPic = "";
                    if (Convert.ToInt32(myReader["IsPic"].ToString()) == 1)
                    {
                        tPic += "<font color=\"#009900\">图</font>&nbsp;&nbsp;";
                    }
                    // Without a FontColor, both markers sit inside the link with the plain title.
                    // With one, the picture marker moves outside the link and the title is wrapped
                    // in a font tag using the attribute-encoded colour.
                    if (String.Compare(myReader["FontColor"].ToString(), "") == 0)
                    {
                        thisStr += "<td class=\"srow\" ><a href=\"" + HttpUtility.HtmlAttributeEncode(myReader["VisitURL"].ToString()) + "\"  target=\"_blank\">" + tPic + tElite + Ralnelia_Function.OutputText(myReader["Title"].ToString()) + "</a>&nbsp;<span style=\"color: #999999;\">(点击：" + myReader["ViewCount"].ToString() + "次)</span></td>\n";
                    }
                    else
                    {
                        thisStr += "<td class=\"srow\" >" + tPic + "<a href=\"" + HttpUtility.HtmlAttributeEncode(myReader["VisitURL"].ToString()) + "\"  target=\"_blank\">" + tElite + "<font color=\"" + HttpUtility.HtmlAttributeEncode(myReader["FontColor"].ToString()) + "\">" + Ralnelia_Function.OutputText(myReader["Title"].ToString()) + "</font></a>&nbsp;<span style=\"color: #999999;\">(点击：" + myReader["ViewCount"].ToString() + "次)</span></td>\n";
                    }
                    // PubTime is turned into a string and parsed back to DateTime only so it can
                    // be printed as yyyy-MM-dd HH:mm:ss.
                    thisStr += "<td class=\"srow\" >" + Convert.ToDateTime(myReader["PubTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</td>\n";

                    thisStr += "<td class=\"srow\" >";
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:itip('确定要删除该信息吗？','?ColumnID=" + mColumnID + "&Page=" + currentPage + "&delID=" + myReader["InfoID"].ToString() + "');return false;\" >删除</a>";
                    // The toggle link sends the opposite of the current IsElite value: 1 shows
                    // cancel with IsElite=0, and anything else shows recommend with IsElite=1.
                    if (Convert.ToInt32(myReader["IsElite"].ToString()) == 1)
                    {
                        thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?ColumnID=" + mColumnID + "&Page=" + currentPage + "&InfoID=" + myReader["InfoID"].ToString() + "&IsElite=0');return false;\" >取消</a>";
                    }
                    else
                    {
                        thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('?ColumnID=" + mColumnID + "&Page=" + currentPage + "&InfoID=" + myReader["InfoID"].ToString() + "&IsElite=1');return false;\" >推荐</a>";
                    }
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('InfoModify.aspx?InfoID=" + myReader["InfoID"].ToString() + "');return false;\" >修改</a>";
                    thisStr += "</td>\n";
                    thisStr += "</tr>\n";
                }
                myReader.Close();
                myReader.Dispose();
                thisStr += "<tr>\n";
                thisStr += "<td colspan=\"3\" class=\"spage\" >\n";
                // The pager base carries ColumnID and ends with '&', where ALinkList passes a bare
                // '?', so the page links keep the column filter.
                thisStr += Ralnelia_Function.PageShow("?ColumnID=" + mColumnID + "&", totalPage, currentPage);
                thisStr += "</td>\n";
                thisStr += "</tr>\n";
                thisStr += "</table>\n";
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Inf_D01<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }


        /// <summary>
        /// Folder names joined with the ideographic comma 、 rather than an ASCII comma, so
        /// splitting this list has to use that character. As a public static field it is shared by
        /// every request in the application domain.
        /// </summary>
        public static string SystemDirs = "info、admin、xml、common、bin、qwxeditor、Template、UploadFile、aspnet_client、cache";


        /// <summary>
        /// Renders all rows of Ralnelia_Label in LabelID order with type, title, the {label_Name}
        /// placeholder text and actions.
        /// </summary>
        public static String LabelList()
        {
            String thisStr = "";
            try
            {

                thisStr += "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" id=\"GridView1\" style=\"width:100%;\">";
                thisStr += "<tr>";
                thisStr += "<td class=\"stitle\">类型</td>";
                thisStr += "<td class=\"stitle\">名称</td>";
                thisStr += "<td class=\"stitle\">标签</td>";
                thisStr += "<td class=\"stitle\">操作</td>";
                thisStr += "</tr>";
                String thisSQL = "SELECT  * FROM [Ralnelia_Label]  ORDER BY  [LabelID]";
                SqlDataReader myReader = Ralnelia_SqlHelper.ExecuteReader(thisSQL);
                while (myReader.Read())
                {
                    thisStr += "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\" >";
                    // IsSystem 1 shows the system type, and any other value shows the user type.
                    if (Convert.ToInt32(myReader["IsSystem"].ToString()) == 1)
                    {
                        thisStr += "<td class=\"srow\" >系统</td>";
                    }
                    else
                    {
                        thisStr += "<td class=\"srow\" >用户</td>";
                    }
                    thisStr += "<td class=\"srow\" >" + Ralnelia_Function.OutputText(myReader["LabelTitle"].ToString()) + "</td>";
                    thisStr += "<td class=\"srow\" >{label_" + Ralnelia_Function.OutputText(myReader["LabelName"].ToString()) + "}</td>";
                    thisStr += "<td class=\"srow\" >\n";
                    // The delete link appears only when IsSystem is exactly 0, so system labels
                    // can be edited but not deleted from this list.
                    if (Convert.ToInt32(myReader["IsSystem"].ToString()) == 0)
                    {
                        thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:itip('确定要删除该标签吗？','?delID=" + myReader["LabelID"].ToString() + "');\" >删除</a>";
                    }
                    thisStr += "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('LabelModify.aspx?LabelID=" + myReader["LabelID"].ToString() + "');\" >修改</a>\n";
                    thisStr += "</td>\n";
                    thisStr += "</tr>";
                }
                myReader.Close();
                myReader.Dispose();
                thisStr += "</table>\n";
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("错误提示[内容管理A01]：" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return thisStr;
        }

    }

}
