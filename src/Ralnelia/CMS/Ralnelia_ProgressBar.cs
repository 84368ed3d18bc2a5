/*
 * Streams a progress display into the HTTP response while a long page runs. beginProgress writes
 * the bar and text elements, each setProgress writes a script that resizes pBar and sets pText,
 * and finishProgress fills the bar and redirects. The calls must come in that order within one
 * response, because the scripts look the elements up by id. Each call flushes, so the browser gets
 * every step at once.
 */
using System;
using System.Web;

namespace Ralnelia.CMS
{
    /// <summary>
    /// 生成静态页面时的进度条
    /// </summary>
    public class Ralnelia_ProgressBar
    {
        /// <summary>
        /// 输出进度条
        /// </summary>
        public static void beginProgress()
        {
            HttpResponse mResponse = HttpContext.Current.Response;
            mResponse.Write("<div style=\"width:400px;margin:20px;border:1px solid #999999;\"><div id=\"pBar\" style=\"width:0%;height:14px;background:#33aa33;\"></div></div>\n");
            mResponse.Write("<div id=\"pText\" style=\"margin:0px 20px;font-size:12px;\"></div>\n");
            mResponse.Flush();
        }

        /// <summary>
        /// 设置进度（百分比）和提示文字
        /// </summary>
        public static void setProgress(string mPercent, string mText)
        {
            HttpResponse mResponse = HttpContext.Current.Response;
            // Backslashes are doubled before quotes are escaped, so the text stays inside the
            // single-quoted script string: it's becomes it\'s.
            mResponse.Write("<script type=\"text/javascript\">document.getElementById('pBar').style.width='" + mPercent + "%';document.getElementById('pText').innerHTML='" + mText.Replace("\\", "\\\\").Replace("'", "\\'") + "';</script>\n");
            mResponse.Flush();
        }

        /// <summary>
        /// 完成后转到指定页面
        /// </summary>
        public static void finishProgress(string mUrl)
        {
            HttpResponse mResponse = HttpContext.Current.Response;
            mResponse.Write("<script type=\"text/javascript\">document.getElementById('pBar').style.width='100%';document.getElementById('pText').innerHTML='生成完毕';window.location.href='" + mUrl + "';</script>\n");
            mResponse.Flush();
        }
    }
}
