/*
 * Supports the admin login and admin tools. It counts failed logins per admin name and client IP,
 * writes the login cookies and the online and last-login records, and issues a random security
 * code that is checked on admin pages. It also renders the admin and backup lists as HTML and
 * creates and deletes database backups. LoginSecurityID stores one code in both a cookie and the
 * session; security_main and security_ifrm later require these to match, so it must run during
 * login before any checked page is opened. LoginFailNum runs before LoginFailAdd, which stores the
 * count it is given plus one, and LoginSuccess sets the count back to zero. On an error, each
 * method writes a short code and the exception message, then ends the response.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web.Security;
using System.Web;


namespace Ralnelia.CMS
{
    public class Ralnelia_System
    {
        public Ralnelia_System()
        { }



        /// <summary>
        /// 检查密码错误次数
        /// </summary>
        public static int LoginFailNum(string mAdminName)
        {
            // Returns the stored failure count for this admin name and client IP. It returns 0 in
            // two other cases. When no row exists, one is created with FailNum 0. When TimeDiffer
            // between now and the stored LoginTime exceeds 6900, only LoginTime is refreshed and
            // the stored FailNum is neither read nor reset.
            int result = 0;
            SqlDataReader theReader = null;
            try
            {
                theReader = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Fail] where [AdminName]=@AdminName and [LoginIP]='" + Ralnelia_Function.GetClientIP() + "'", new SqlParameter("@AdminName", mAdminName));
                // At most the first matching row is read; the name and IP pair identifies the
                // counter.
                if (theReader.Read())
                {
                    int time = Ralnelia_Function.TimeDiffer(DateTime.Now, (DateTime)theReader["LoginTime"]);
                    if (time > 6900)
                    {
                        string sqlstr = "update [Ralnelia_Fail] set [LoginTime]='" + DateTime.Now + "' where [AdminName]=@AdminName and [LoginIP]='" + Ralnelia_Function.GetClientIP() + "'";
                        Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr, new SqlParameter("@AdminName", mAdminName));
                    }
                    else
                    {
                        // Inside the window the stored count is returned as it is, so a row with
                        // FailNum 3 gives 3.
                        result = Convert.ToInt32(theReader["FailNum"].ToString());
                    }


                }
                else
                {
                    // The new row starts at 0, so the first LoginFailAdd call for this pair stores
                    // 1.
                    string sqlstr = "insert into [Ralnelia_Fail]([AdminName],[LoginIP],[LoginTime],[FailNum])"
                                    + "  values(@AdminName,'" + Ralnelia_Function.GetClientIP() + "','" + DateTime.Now + "',0)";

                    Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr, new SqlParameter("@AdminName", mAdminName));
                }
                theReader.Close();
                theReader.Dispose();
            }
            catch (Exception Exp)
            {
                // The reader is closed here only if it was opened before the error; the response
                // then ends with code Sys_A01.
                if (theReader != null) { theReader.Close(); }
                HttpContext.Current.Response.Write("Sys_A01" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }

            return result;
        }

        /// <summary>
        /// 后台用户登录密码错误次数增加
        /// </summary>
        public static void LoginFailAdd(string mAdminName,int mFailNum)
        {
            try
            {
                // The new count is the caller's value plus one, not an increment done in SQL:
                // passing 2 stores 3 whatever the row held. If no row exists for this name and IP,
                // the update changes nothing, so LoginFailNum must have run first to create the
                // row.
                string sqlstr = "update [Ralnelia_Fail] set [FailNum]=" + (mFailNum + 1) + " where [AdminName]=@AdminName and [LoginIP]='" + Ralnelia_Function.GetClientIP() + "'";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr, new SqlParameter("@AdminName", mAdminName));
            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_A02" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }

        }

        /// <summary>
        /// Runs four steps in order, each in its own try: it writes the login cookie, writes or
        /// expires the remembered name, records the last login IP and time, and replaces the online
        /// record before clearing the failure count. Response.End in a catch stops the request, so
        /// a failure skips the later steps.
        /// </summary>
        public static void LoginSuccess(string mAdminName,bool isRem)
        {


            try
            {
                // cookie Login
                HttpCookie cookieLogin = new HttpCookie("Admin");
                cookieLogin["loginAdminName"] = Ralnelia_Function.OutputText(mAdminName);
                // The same session ID goes into the Online row below, so the cookie and that row
                // refer to one session.
                cookieLogin["loginSessionID"] = HttpContext.Current.Session.SessionID;
                cookieLogin.Expires = DateTime.Now.AddDays(1);//一天后过期
                HttpContext.Current.Response.Cookies.Add(cookieLogin);

            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_A03" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }

            try
            {
                if (isRem)
                {
                    // The remembered name lives in a separate cookie that lasts far longer than
                    // the one-day login cookie.
                    HttpCookie cookieRem = new HttpCookie("remAdminName");
                    cookieRem.Value = Ralnelia_Function.OutputText(mAdminName);
                    cookieRem.Expires = DateTime.Now.AddDays(365);//一年
                    HttpContext.Current.Response.Cookies.Add(cookieRem);
                }
                else
                {
                    // Indexing Response.Cookies adds the cookie to the response if needed;
                    // expiring it now makes the browser drop any remembered name.
                    HttpContext.Current.Response.Cookies["remAdminName"].Expires = DateTime.Now.AddDays(0);
                }

            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_A03" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }

            try
            {
                //防止冒充上次登陆检查
                string sqlstr = "update [Ralnelia_Admin] set [LoginIP]='" + Ralnelia_Function.GetClientIP() + "',[LoginTime]='" + DateTime.Now + "' where [AdminName]=@AdminName";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr, new SqlParameter("@AdminName", mAdminName));
            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_A03" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }



            try
            {
                //防止多人同时登录
                string sqlstr2 = "delete from [Ralnelia_Online] where [AdminName]=@AdminName";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr2, new SqlParameter("@AdminName", mAdminName));
                sqlstr2 = "insert into [Ralnelia_Online]([AdminName],[OSessionID],[LoginIP],[LoginTime],[UpdateTime])"
                            + "  values(@AdminName,'" + HttpContext.Current.Session.SessionID + "','" + Ralnelia_Function.GetClientIP() + "','" + DateTime.Now + "','" + DateTime.Now + "')";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr2, new SqlParameter("@AdminName", mAdminName));
                //登录成功后错误次数清零
                sqlstr2 = "update [Ralnelia_Fail] set [FailNum]=0  where [AdminName]=@AdminName and [LoginIP]='" + Ralnelia_Function.GetClientIP() + "'";
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr2, new SqlParameter("@AdminName", mAdminName));
            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_A03" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }
        }


        /// <summary>
        /// 获取安全编码
        /// </summary>
        public static string LoginSecurityID()
        {
            //防止越权
            string result = "";
            // Produces a new code on each call, replacing the cookie and the session value, so a
            // code from an earlier login no longer matches.
            try
            {
                byte[] F_bytes = new byte[16];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    // Sixteen bytes come from the cryptographic random generator.
                    rng.GetBytes(F_bytes);
                }
                // BitConverter writes two hex digits per byte separated by dashes; removing the
                // dashes leaves 16 × 2 = 32 characters, the length security_main requires.
                result = BitConverter.ToString(F_bytes).Replace("-", "");
                HttpCookie cookieLogin = new HttpCookie("SecurityID");
                cookieLogin.Value = result;
                cookieLogin.Expires = DateTime.Now.AddDays(1);//一天后过期
                HttpContext.Current.Response.Cookies.Add(cookieLogin);
                HttpContext.Current.Session["SecurityID"] = result;//服务器端留存，供登录检查比对
            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_A04" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }
            // The caller gets the same code, so it can pass it on as the "id" value that
            // security_main checks.
            return result;
        }


        /// <summary>
        /// 后台登录常规检查
        /// </summary>
        public static void security_main()
        {
            // Each check that fails writes the same alert script that goes to Default.aspx, and
            // ends the response. Any exception, such as a missing cookie being read, lands in the
            // catch and has the same effect.
            try
            {

                // The "id" request value is required here, unlike in security_ifrm.
                if (HttpContext.Current.Request["id"] == null)
                {
                    HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"security error\");window.location.href=\"Default.aspx\";</script>");
                    HttpContext.Current.Response.End();
                }
                else
                {

                    if (HttpContext.Current.Request.Cookies["Admin"] == null)
                    {
                        HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"security error\");window.location.href=\"Default.aspx\";</script>");
                        HttpContext.Current.Response.End();
                    }

                    if (HttpContext.Current.Request.Cookies["SecurityID"] == null)
                    {
                        HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"security error\");window.location.href=\"Default.aspx\";</script>");
                        HttpContext.Current.Response.End();
                    }

                    string SecurityID;

                    SecurityID = HttpContext.Current.Request["id"].ToString();


                    // The single | evaluates both comparisons; a mismatch with either the cookie
                    // or the session value is rejected. A missing session value is null and
                    // compares unequal to any id.
                    if (string.Compare(SecurityID, HttpContext.Current.Request.Cookies["SecurityID"].Value.ToString()) != 0 | string.Compare(SecurityID, (string)HttpContext.Current.Session["SecurityID"]) != 0)
                    {
                        HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"security error\");window.location.href=\"Default.aspx\";</script>");
                        HttpContext.Current.Response.End();

                    }

                    // Besides matching, the id must have the 32-character length of a code from
                    // LoginSecurityID.
                    if (SecurityID.Length != 32)
                    {
                        HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"security error\");window.location.href=\"Default.aspx\";</script>");
                        HttpContext.Current.Response.End();
                    }
                }


            }
            catch
            {
                HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"security error\");window.location.href=\"Default.aspx\";</script>");
                HttpContext.Current.Response.End();
            }





        }


        /// <summary>
        /// 后台登录IFRAM内容检查
        /// </summary>
        public static void security_ifrm()
        {
            // Every page in this document calls this first in Page_Load. It needs no "id" value:
            // only the Admin and SecurityID cookies must be present, and the cookie code must
            // equal the session code. On failure it redirects to ../Default.aspx, one folder up.
            try
            {

                if (HttpContext.Current.Request.Cookies["Admin"] == null)
                {
                    HttpContext.Current.Response.Write("<script language='javascript'>alert(\"security error\");window.location.href='../Default.aspx';</script>");
                    HttpContext.Current.Response.End();
                }

                if (HttpContext.Current.Request.Cookies["SecurityID"] == null)
                {
                    HttpContext.Current.Response.Write("<script language='javascript'>alert(\"security error\");window.location.href='../Default.aspx';</script>");
                    HttpContext.Current.Response.End();
                }

                // A null session value, for example after the session expires, compares unequal to
                // the cookie and fails the check.
                if (string.Compare(HttpContext.Current.Request.Cookies["SecurityID"].Value, (string)HttpContext.Current.Session["SecurityID"]) != 0)
                {
                    HttpContext.Current.Response.Write("<script language='javascript'>alert(\"security error\");window.location.href='../Default.aspx';</script>");
                    HttpContext.Current.Response.End();
                }
            }
            catch
            {
                HttpContext.Current.Response.Write("<script language='javascript'>alert(\"security error\");window.location.href='../Default.aspx';</script>");
                HttpContext.Current.Response.End();
            }
        }


        /// <summary>
        /// 管理员列表
        /// </summary>
        public static string AdminData()
        {
            // Builds a table with a header row and one row per admin, ordered by AdminID. On an
            // error it writes Sys_C01 and ends the response.
            string result = "";
            try
            {

                result = result + "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" style=\"width:100%;\">";

                result = result + "<tr>";
                result = result + "<td class=\"stitle\" >登录邮箱</td>";
                result = result + "<td class=\"stitle\" >最后登录IP</td>";
                result = result + "<td class=\"stitle\" >最后登录时间</td>";
                result = result + "<td class=\"stitle\" >操作</td>";
                result = result + "</tr>";

                string sqlstr = "SELECT  * FROM [Ralnelia_Admin]  ORDER BY [AdminID]";
                SqlDataReader theReader = Ralnelia_SqlHelper.ExecuteReader(sqlstr);
                while (theReader.Read())
                {
                    // Rows with IsSystem 1 are shown with disabled cells, and plain text takes the
                    // place of the delete and password links.
                    if (Convert.ToInt32(theReader["IsSystem"].ToString()) == 1)
                    {
                        result = result + "<tr  onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\">";
                        result = result + "<td class=\"srow\" disabled=\"disabled\" >" + theReader["AdminName"] + "</td>";
                        result = result + "<td class=\"srow\" disabled=\"disabled\" >" + theReader["LoginIP"] + "</td>";
                        result = result + "<td class=\"srow\" disabled=\"disabled\" >" + theReader["LoginTime"] + "</td>";
                        result = result + "<td class=\"srow\" >\n";
                        result = result + "<span  disabled=\"disabled\">删除</span>\n";
                        result = result + "<span  disabled=\"disabled\">初始密码</span>\n";
                        result = result + "</td>\n";
                        result = result + "</tr>";


                    }
                    else
                    {
                        result = result + "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\" >";
                        result = result + "<td class=\"srow\" >" + theReader["AdminName"] + "</td>";
                        result = result + "<td class=\"srow\" >" + theReader["LoginIP"] + "</td>";
                        result = result + "<td class=\"srow\" >" + theReader["LoginTime"] + "</td>";
                        result = result + "<td class=\"srow\">\n";
                        // The links call itip with a confirmation text and a relative "?delID=" or
                        // "?PwdID=" query, so the hosting page handles the action.
                        result = result + "<a href=\"javascript:igoto();\" onClick=\"javascript:itip('确定要删除该帐号吗？','?delID=" + theReader["AdminID"].ToString() + "');return false;\" title=\"删除后无法恢复\">删除</a>\n";
                        result = result + "<a href=\"javascript:igoto();\" onClick=\"javascript:itip('确定要初始化该帐号的密码为123456吗？','?PwdID=" + theReader["AdminID"].ToString() + "');return false;\" title=\"初始密码为123456\">初始密码</a>\n";
                        result = result + "</td>\n";
                        result = result + "</tr>";
                    }
                }


                theReader.Close();
                theReader.Dispose();

                result = result + "</table>";
            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_C01" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }

            return result;
        }

        /// <summary>
        /// 数据库备份
        /// </summary>
        public static bool DatabaseBackup()
        {
            // Returns false if a backup is already recorded under today's date, which allows at
            // most one per day. Otherwise it runs BACKUP DATABASE to /backup/yyyyMMdd.bak and
            // records it, with DbName set to the date as yyyy-MM-dd.
            bool result = true;
            SqlDataReader theReader = null;

            try
            {
                // The backup folder is created before SQL Server is told to write into it.
                Ralnelia_Function.FolderCreat("/backup/");

                string mDbName = Ralnelia_Function.XMLRead("/xml/dbconfig.config", "BaseConfig.DbName");
                string mDbPath = "/backup/" + DateTime.Now.ToString("yyyyMMdd") + ".bak";
                // The virtual backup path is mapped to a physical path, because the BACKUP
                // statement needs a disk location; "use master" switches the database context
                // first.
                string backstr = "use master backup database [" + mDbName + "] to disk='" + HttpContext.Current.Server.MapPath(mDbPath) + "'";

                theReader = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Database] where [DbName]='" + DateTime.Now.ToString("yyyy-MM-dd") + "'");
                // An existing record for today makes the method return false without backing up.
                if (theReader.Read())
                {
                    result = false;
                }
                else
                {
                    // All pooled ADO.NET connections are cleared before the backup statement runs.
                    SqlConnection.ClearAllPools();


                    Ralnelia_SqlHelper.ExecuteNonQuery(backstr);

                    //备份成功后才记录
                    string sqlstr = "insert into [Ralnelia_Database](DbName,DbPath,AddTime) values('" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + mDbPath + "','" + DateTime.Now + "')";
                    Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr);
                }
                theReader.Close();
                theReader.Dispose();


            }
            catch (Exception Exp)
            {
                if (theReader != null) { theReader.Close(); }
                HttpContext.Current.Response.Write("Sys_D01" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
                result = false;
            }

            return result;


        }

        public static string DatabaseData()
        {
            // Lists the backups newest first by DbID. Each row has a delete link to
            // SDatabase.aspx?delID and a download link that passes the stored virtual DbPath to
            // /common/LoadFile.aspx.
            string result = "";
            try
            {

                result = result + "<table cellspacing=\"0\" cellpadding=\"0\"  border=\"0\" id=\"GridView1\" style=\"width:100%;\">\n";
                result = result + "<tr>\n";
                result = result + "<td class=\"stitle\" >文件名</td>\n";
                result = result + "<td class=\"stitle\" >创建日期</td>\n";
                result = result + "<td class=\"stitle\">操作</td>\n";
                result = result + "</tr>\n";

                SqlDataReader theReader = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Database] order by [DbID] DESC");
                while (theReader.Read())
                {
                    result = result + "<tr onmouseover=\"bgColor='#fbf9d0';\" onmouseout=\"bgColor='#FFFFFF';\" >\n";

                    result = result + "<td class=\"srow\">" + theReader["DbName"].ToString() + "</td>\n";
                    // AddTime is parsed back from its string form and written in the "G" format,
                    // short date and long time, for the current culture.
                    result = result + "<td class=\"srow\" >" + String.Format("{0:G}", Convert.ToDateTime(theReader["AddTime"].ToString())) + "</td>\n";
                    result = result + "<td class=\"srow\" >\n";
                    result = result + "<a href=\"javascript:igoto();\" onClick=\"javascript:itip('确定要删除该备份吗？','SDatabase.aspx?delID=" + theReader["DbID"].ToString() + "');return false;\" >删除</a>";
                    result = result + "<a href=\"javascript:igoto();\" onClick=\"javascript:iurl('/common/LoadFile.aspx?filePath=" + theReader["DbPath"].ToString() + "');return false;\" >下载</a>";
                    result = result + "</td>\n";
                    result = result + "</tr>\n";
                }


                theReader.Close();
                theReader.Dispose();

                result = result + "</table>\n";
            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_D02" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }

            return result;
        }

        /// <summary>
        /// 删除备份
        /// </summary>
        public static void DatabaseDel(int mDbID)
        {
            // If a record exists, its file is deleted first; the record is then deleted in every
            // case, so an unknown ID only runs a delete that matches nothing.
            try
            {
                SqlDataReader theReader = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Database] where [DbID]=" + mDbID);
                if (theReader.Read())
                {
                    Ralnelia_Function.FileDelete(theReader["DbPath"].ToString());
                }
                theReader.Close();
                theReader.Dispose();

                string sqlstr = "delete from [Ralnelia_Database]  where [DbID]=" + mDbID;
                Ralnelia_SqlHelper.ExecuteNonQuery(sqlstr);
            }
            catch (Exception Exp)
            {
                HttpContext.Current.Response.Write("Sys_D03" + "<br/>" + Exp.Message);
                HttpContext.Current.Response.End();
            }

        }
    }
}
