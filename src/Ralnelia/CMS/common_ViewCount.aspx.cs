/*
 * Returns a script that prints an item's view count. When tj=true, it first adds one to ViewCount
 * in Ralnelia_Info, then it reads the count back and writes it as a document.write call.
 */
using System;
using System.Data.SqlClient;
using System.Web;

namespace Ralnelia.CMS
{
/// <summary>
/// 信息点击数：tj=true 时先加一，再以脚本写出当前点击数
/// </summary>
public class common_ViewCount : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing or non-numeric ID becomes 0.
        int InfoID = Ralnelia_Function.RequestIsNumber("ID");
        if (Request["tj"] == "true")
        {
            Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Info] set [ViewCount]=[ViewCount]+1 where [InfoID]=@InfoID", new SqlParameter("@InfoID", InfoID));
        }
        object ViewCount = Ralnelia_SqlHelper.ExecuteScalar("select [ViewCount] from [Ralnelia_Info] where [InfoID]=@InfoID", new SqlParameter("@InfoID", InfoID));
        Response.ContentType = "text/javascript";
        // Caching is turned off so each load runs the update and the read again.
        Response.Cache.SetCacheability(HttpCacheability.NoCache);
        Response.Write("document.write('" + (ViewCount == null ? "0" : ViewCount.ToString()) + "');");
    }
}
}
