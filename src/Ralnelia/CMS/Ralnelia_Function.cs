/*
 * Static helpers for the CMS pages. They escape text for storage and restore it for display, read
 * numbers from the request, hash strings, handle files and folders under the site root, and build
 * admin page links. Helpers that take a site path resolve it through
 * HttpContext.Current.Server.MapPath, so they work only inside a web request. InputText and
 * OutputText act on the same five characters in opposite directions. XMLRead is the single-value
 * config reader that the serial and database classes here build on.
 */
using System;
using System.IO;
using System.Web;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;

namespace Ralnelia.CMS
{
    /// <summary>
    /// 通用函数：文本转换、请求参数、文件与分页
    /// </summary>
    public class Ralnelia_Function
    {
        /// <summary>
        /// 输入文本转换（去首尾空格，HTML字符转为实体）
        /// </summary>
        public static string InputText(string mStr)
        {
            if (mStr == null)
            {
                return "";
            }
            // "&" must be replaced first, or the entities made by the later steps would be escaped
            // again: " a<b " becomes "a&lt;b", not "a&amp;lt;b".
            return mStr.Trim().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        /// <summary>
        /// 输出文本转换（实体还原）
        /// </summary>
        public static string OutputText(string mStr)
        {
            if (mStr == null)
            {
                return "";
            }
            // "&amp;" is restored last so that text which itself spelled an entity survives:
            // InputText("&lt;") stores "&amp;lt;", which comes back as "&lt;", not "<".
            return mStr.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&#39;", "'").Replace("&amp;", "&");
        }

        /// <summary>
        /// 去除HTML标签
        /// </summary>
        public static string HTMLRemove(string mStr)
        {
            // Real tags are removed first; the second pass strips tags that InputText had turned
            // into entities, matching lazily up to the nearest "&gt;". A null argument throws.
            mStr = Regex.Replace(mStr, "<[^>]*>", "");
            return Regex.Replace(mStr, "&lt;.*?&gt;", "");
        }

        /// <summary>
        /// 截取前n个字符
        /// </summary>
        public static string stringCut(string mStr, int mLength)
        {
            if (mStr.Length > mLength)
            {
                return mStr.Substring(0, mLength);
            }
            return mStr;
        }

        /// <summary>
        /// 读取XML节点，mNode格式为 "根节点.子节点"
        /// </summary>
        public static string XMLRead(string mPath, string mNode)
        {
            XmlDocument mXml = new XmlDocument();
            mXml.Load(HttpContext.Current.Server.MapPath(mPath));
            // "SNConfig.SN" becomes the XPath "/SNConfig/SN". The file is loaded again on every
            // call. A missing node makes SelectSingleNode return null, so reading InnerText
            // throws.
            return mXml.SelectSingleNode("/" + mNode.Replace(".", "/")).InnerText;
        }

        /// <summary>
        /// 请求参数为整数时返回该数，否则返回0
        /// </summary>
        public static int RequestIsNumber(string mName)
        {
            return ExportNumber(HttpContext.Current.Request[mName], 0);
        }

        /// <summary>
        /// 文本为整数时返回该数，否则返回默认值
        /// </summary>
        public static int ExportNumber(string mStr, int mDefault)
        {
            int mInt;
            // The digit-only pattern rejects signs, decimals and inner spaces, so a negative
            // number is never returned. TryParse still catches overflow: "99999999999" passes the
            // pattern but yields mDefault. " 42 " gives 42.
            if (mStr != null && Regex.IsMatch(mStr.Trim(), "^[0-9]+$") && int.TryParse(mStr.Trim(), out mInt))
            {
                return mInt;
            }
            return mDefault;
        }

        /// <summary>
        /// MD5加密（32位大写）
        /// </summary>
        public static string MD5(string mStr)
        {
            using (System.Security.Cryptography.MD5 mMd5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] mBytes = mMd5.ComputeHash(Encoding.UTF8.GetBytes(mStr));
                return BitConverter.ToString(mBytes).Replace("-", "");
            }
        }

        /// <summary>
        /// 是否为邮箱地址
        /// </summary>
        public static bool IsEmail(string mStr)
        {
            return Regex.IsMatch(mStr, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }

        /// <summary>
        /// 客户端IP
        /// </summary>
        public static string GetClientIP()
        {
            return HttpContext.Current.Request.UserHostAddress;
        }

        /// <summary>
        /// 当前访问的域名
        /// </summary>
        public static string GetClientDomain()
        {
            return HttpContext.Current.Request.Url.Host;
        }

        /// <summary>
        /// 两个时间相差的秒数（a - b）
        /// </summary>
        public static int TimeDiffer(DateTime mTime1, DateTime mTime2)
        {
            // The cast truncates toward zero: 90.9 s gives 90, and an earlier mTime1 gives a
            // negative count.
            return (int)(mTime1 - mTime2).TotalSeconds;
        }

        /// <summary>
        /// 删除网站文件
        /// </summary>
        public static void FileDelete(string mPath)
        {
            if (string.Compare(mPath, "") != 0 && File.Exists(HttpContext.Current.Server.MapPath(mPath)))
            {
                File.Delete(HttpContext.Current.Server.MapPath(mPath));
            }
        }

        /// <summary>
        /// 创建网站目录
        /// </summary>
        public static void FolderCreat(string mPath)
        {
            if (!Directory.Exists(HttpContext.Current.Server.MapPath(mPath)))
            {
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(mPath));
            }
        }

        /// <summary>
        /// 目录、文件名过滤（保留字母、数字、_和-）
        /// </summary>
        public static string FileNameFilter(string mStr)
        {
            // Only \w characters and "-" are kept, so "../a.b" becomes "ab".
            return Regex.Replace(mStr, @"[^\w-]", "");
        }

        /// <summary>
        /// 上传文件的新文件名（时间命名，保留扩展名）
        /// </summary>
        public static string GetFileName(string mName)
        {
            // The name is 17 digits of local time to the millisecond, then a random 1000–9999
            // (Next excludes 10000), then the original extension with its dot.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(1000, 10000) + Path.GetExtension(mName);
        }

        /// <summary>
        /// 是否为可作配图的图片文件名（jpg、jpeg、gif、png、bmp）
        /// </summary>
        public static bool IsPicFile(string mName)
        {
            // Only the ending is tested, without regard to case: "a.PNG" passes and "a.png.txt"
            // fails.
            return Regex.IsMatch(mName, @"\.(jpg|jpeg|gif|png|bmp)$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 文件大小显示
        /// </summary>
        public static string FileSizeFormat(double mSize)
        {
            // 512 gives "512 B", 1536 gives "1.50 KB" and 3145728 gives "3.00 MB".
            if (mSize < 1024)
            {
                return mSize + " B";
            }
            if (mSize < 1024 * 1024)
            {
                return (mSize / 1024).ToString("0.00") + " KB";
            }
            return (mSize / 1024 / 1024).ToString("0.00") + " MB";
        }

        /// <summary>
        /// 后台列表翻页代码
        /// </summary>
        public static string PageShow(string mUrl, int mTotalPage, int mCurrentPage)
        {
            // mUrl must already end in "?" or "&", since "Page=" is appended right after it. With
            // 3 pages and page 2 current, the output is a previous link to 1, link 1, a span for
            // 2, link 3, and a next link to 3.
            string mStr = "";
            if (mCurrentPage > 1)
            {
                mStr += "<a href=\"" + mUrl + "Page=" + (mCurrentPage - 1) + "\">上一页</a>";
            }
            for (int i = 1; i <= mTotalPage; i++)
            {
                if (i == mCurrentPage)
                {
                    mStr += "<span>" + i + "</span>";
                }
                else
                {
                    mStr += "<a href=\"" + mUrl + "Page=" + i + "\">" + i + "</a>";
                }
            }
            if (mCurrentPage < mTotalPage)
            {
                mStr += "<a href=\"" + mUrl + "Page=" + (mCurrentPage + 1) + "\">下一页</a>";
            }
            return mStr;
        }
    }
}
