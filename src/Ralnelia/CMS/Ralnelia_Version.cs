using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Text;

namespace Ralnelia.CMS
{
    public class Ralnelia_Version
    {
        #region [版本信息、网站认证]

        #region 版本设置

        /// <summary>
        /// _mName and _mVersion are sent to the remote lookup, and _mName is also compared with the
        /// product held in the serial data.
        /// </summary>
        static string _mName="qwxcms";
        static string _mVersion="1.0.9.719";

        /// <summary>
        /// These build fields are shown only by SysHome.
        /// </summary>
        static string _BuildName="示例CMS";
        static string _BuildVersion="V1.0 Beta9";
        static string _BuildDate="2013年07月19日";
        #endregion

        #region 网站认证

        /// <summary>
        /// 序列号发放日期
        /// </summary>
        private static int GetSubmit()
        {
            // Returns 0 for local hosts and for any failure, including a timeout of 3500 ms or a
            // reply that is not a number.
            int mStr=0;
            try
            {
                string mDomain=Ralnelia_Function.GetClientDomain();
                // The single & evaluates all three tests, which gives the same result as &&.
                if(mDomain.IndexOf("localhost")<0
                    &mDomain.IndexOf("192.168.")<0
                    &mDomain.IndexOf("127.0.0.1")<0)
                {
                    string mURl="http://auth.vendor.example/getauth.aspx?"
                        +"SoftDomain="+mDomain+"&"
                        +"SoftName="+_mName+"&"
                        +"SoftVersion="+_mVersion;
                    string mRead="";
                    System.Net.HttpWebRequest request=(System.Net.HttpWebRequest)System.Net.WebRequest.Create(mURl);
                    request.Timeout=3500;
                    System.Net.WebResponse response=request.GetResponse();
                    System.IO.StreamReader reader=new System.IO.StreamReader(response.GetResponseStream(),Encoding.UTF8);
                    mRead=reader.ReadToEnd();
                    reader.Close();
                    reader.Dispose();
                    // The meta tag is removed so that only the number is left for Convert.ToInt32.
                    mRead=mRead.Replace("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />","").Trim();
                    mStr=Convert.ToInt32(mRead);
                }
            }catch{}
            return mStr;
        }
        #endregion
        #endregion


        /// <summary>
        /// 后台布局
        /// </summary>
        #region 后台布局

        /// <summary>
        /// 后台主界面
        /// </summary>
        /// <returns></returns>
        public static string SysMain()
        {
            string mStr="";
            try
            {
                mStr+="<html xmlns=\"http://www.w3.org/1999/xhtml\" >\n";
                mStr+="<head>\n";
                mStr+="<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n";
                mStr+="<title>示例CMS -Powered by vendor.example</title>\n";
                mStr+="<link href=\"skin/syscss.css\" rel=\"stylesheet\" type=\"text/css\" />\n";
                mStr+="<script type=\"text/javascript\"  src=\"../common/jquery.js\"></script>\n";
                mStr+="<script type=\"text/javascript\"  src=\"skin/sysmain.js\"></script>\n";
                mStr+="</head>\n";
                mStr+="<body>\n";
                mStr+="<table width=\"100%\"  height=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n";
                mStr+="<tr>\n";
                mStr+="<td align=\"center\" class=\"theader\"><img src=\"skin/logo.gif\" width=\"135\" height=\"35\"></td>\n";
                mStr+="<td class=\"theader\">";
                // The admin name is HTML-encoded. A missing "Admin" cookie throws here, and the
                // catch below then ends the response.
                mStr+="<div class=\"tleft\"><strong>"+ HttpUtility.HtmlEncode(HttpContext.Current.Request.Cookies["Admin"]["loginAdminName"].ToString()) +"</strong>&nbsp;[&nbsp;<a href=\"javascript:mgoto();\" onClick=\"javascript:murl('','mainHome.aspx');\" >首页</a>，<a href=\"javascript:mgoto();\" onClick=\"javascript:murl('','System/AdminModifyPwd.aspx');\" >修改密码</a>，<a href=\"javascript:mgoto();\" onClick=\"window.location.href='mainQuit.aspx';return false;\" >退出</a>&nbsp;]&nbsp;</div>";
                mStr+="<div class=\"tright\"><script language=\"JavaScript\" type=\"text/JavaScript\" src=\"skin/sysdate.js\"></script>";
                mStr+="</td>\n";
                mStr+="</tr>\n";
                mStr+="<tr>\n";
                mStr+="<td valign=\"top\" class=\"tsidebar\">\n";
                mStr+="<ul class=\"tnav\" id=\"LeftMenu\">\n";
                //主菜单

                XmlDocument mXml=new XmlDocument();
                // The menu file is loaded on every call. Each /navset/subnav node needs navst,
                // navlink, navicon and navtitle children, or an exception ends the response.
                mXml.Load(HttpContext.Current.Server.MapPath("/xml/navconfig.config"));
                XmlNodeList mXnl=mXml.SelectNodes("/navset/subnav");
                foreach(XmlNode mNode in mXnl)
                {
                    // A navst value of 1 puts a separator item before the menu entry.
                    if(Convert.ToInt32(mNode["navst"].InnerText.ToString())==1)
                    {
                        mStr+="<li  class=\"tline\"></li>\r\n";
                    }
                    // Each entry calls murl with navlink as its target and uses navicon as the
                    // background image of the label.
                    mStr+="<li><a href=\"javascript:mgoto();\" onClick=\"murl(this,'"
                        +           mNode["navlink"].InnerText
                        +     "');\" onFocus=\"this.blur();\"><span style=\"background-image: url("
                        +mNode["navicon"].InnerText
                        +");background-repeat: no-repeat;background-position: left center;padding-left: 25px;height:26px;line-height:26px;cursor:pointer;display:inline-block;\">"
                        +           mNode["navtitle"].InnerText
                        +      "</span></a></li>\r\n";
                }
                mStr+="</ul>\n";
                mStr+="</td>\n";
                // The iframe named divMain starts on mainHome.aspx.
                mStr+="<td class=\"tcontent\"><iframe src=\"mainHome.aspx\" style=\"width:100%;height:100%\" frameborder=\"0\"  id=\"divMain\" name=\"divMain\" scrolling=\"auto\"></iframe></td>\n";
                mStr+="</tr>\n";
                mStr+="</table>\n";
                mStr+="</body>\n";
                mStr+="</html>\n";
            }catch(Exception e){
                // Any failure writes the message and ends the response, so no partial page is
                // returned.
                HttpContext.Current.Response.Write("[尊重创新]<br/>"+e.Message);
                HttpContext.Current.Response.End();
            }
            return mStr;
        }
        /// <summary>
        /// 后台控制台
        /// </summary>
        /// <returns></returns>
        public static string SysHome()
        {
            // Static HTML built from the three build fields.
            string mStr="";
            try
            {
                mStr+="<!DOCTYPE html PUBLIC \" -//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\n";
                mStr+="<html xmlns=\"http://www.w3.org/1999/xhtml\">\n";
                mStr+="<head>\n";
                mStr+="<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n";
                mStr+="<title>Example CMS</title>\n";
                mStr+="<style type=\"text/css\">\n";
                mStr+="<!--\n";
                mStr+="body{font-size: 12px;color: #333333;margin:0px;}\n";
                mStr+="a {color:#009900;text-decoration: none;}\n";
                mStr+="a:hover {text-decoration: underline;}\n";
                mStr+="-->\n";
                mStr+="</style>\n";
                mStr+="</head>\n";
                mStr+="<body>\n";
                mStr+="<div style=\" padding-left:20px; margin-top:20px; line-height:22px;\">\n";
                mStr+="程序名称："+_BuildName+"<br/>\n";
                mStr+="当前版本："+_BuildVersion+"<br/>\n";
                mStr+="发布日期："+_BuildDate+"<br />\n";
                mStr+="<br />\n";
                mStr+="研发咨询：<a href=\"mailto:contact@vendor.example\">contact@vendor.example</a><br/>\n";
                mStr+="官方网站：<a href=\"http://www.vendor.example\" target=\"_blank\">www.vendor.example</a><br/>\n";
                mStr+="</div>\n";
                mStr+="</body>\n";
                mStr+="</html>\n";
            }catch(Exception e){
                HttpContext.Current.Response.Write("[尊重创新]<br/>"+e.Message);
                HttpContext.Current.Response.End();
            }
            return mStr;
        }
        #endregion

        #region 版权限制

        /// <summary>
        /// 版权判断
        /// </summary>
        public static void Copyright()
        {
            try
            {
                //授权判断
                if(GetSubmit()==7)
                {
                    HttpContext.Current.Response.Write("<script language='javascript'>alert('\\n警告\\n尊重知识产权，请购买正版认证！\\n联系网址：www.vendor.example');parent.location.href='http://www.vendor.example/';</script>");
                    HttpContext.Current.Response.End();
                }
                // Local and LAN hosts skip the serial checks below.
                string mDomain=Ralnelia_Function.GetClientDomain();
                if(mDomain.IndexOf("localhost")<0
                    &mDomain.IndexOf("192.168.")<0
                    &mDomain.IndexOf("127.0.0.1")<0)
                {
                    DateTime Dt01=DateTime.Now;
                    string   mProduct=Ralnelia_Version._mName;
                    // The current domain is passed through Ralnelia_SN.XGetDomain and then compared
                    // with the domain stored in the serial data.
                    string   Dt02=Ralnelia_SN.XGetDomain(mDomain);
                    DateTime Dt03=Ralnelia_SN.XGetDate();
                    string   SNProduct=Ralnelia_SN.SNGetProduct();
                    string   SNDomain=Ralnelia_SN.SNGetDomain();
                    int      DtCount=0;
                    // Counts whole days from now until the stored date. A date three days in the
                    // past gives -3, which fails the check below.
                    DtCount=Dt03.Subtract(Dt01).Days;
                    // Each of the three checks writes an alert script and ends the response on its
                    // own.
                    if(string.Compare(mProduct,SNProduct)!=0)
                    {
                        HttpContext.Current.Response.Write("<script language='javascript'>alert('\\n[尊重创新]\\n\\n对不起，网站认证失败，请联系我们获取序列号。');parent.location.href='http://www.vendor.example/';</script>");
                        HttpContext.Current.Response.End();
                    }
                    if(string.Compare(Dt02,SNDomain)!=0)
                    {
                        HttpContext.Current.Response.Write("<script language='javascript'>alert('\\n[尊重创新]\\n\\n对不起，网站认证失败，请联系我们获取序列号。');parent.location.href='http://www.vendor.example/';</script>");
                        HttpContext.Current.Response.End();
                    }
                    if(DtCount<0)
                    {
                        HttpContext.Current.Response.Write("<script language='javascript'>alert('\\n[尊重创新]\\n\\n对不起，网站认证失败，请联系我们获取序列号。');parent.location.href='http://www.vendor.example/';</script>");
                        HttpContext.Current.Response.End();
                    }
                }

            }catch(Exception e){
                HttpContext.Current.Response.Write("[尊重创新]<br/>"+e.Message);
                HttpContext.Current.Response.End();
            }
        }
        /// <summary>
        /// 版权提示
        /// </summary>
        /// <returns></returns>
        public static string SNPrompt()
        {
            string mStr="";
            try
            {
                string mDomain=Ralnelia_Function.GetClientDomain();
                if(mDomain.IndexOf("localhost")<0
                    &&mDomain.IndexOf("192.168.")<0
                    &&mDomain.IndexOf("127.0.0.1")<0
                    )
                {
                    DateTime Dt01=DateTime.Now;
                    string   mProduct=Ralnelia_Version._mName;
                    string   Dt02=Ralnelia_SN.XGetDomain(mDomain);
                    DateTime Dt03=Ralnelia_SN.XGetDate();
                    string   SNProduct=Ralnelia_SN.SNGetProduct();
                    string   SNDomain=Ralnelia_SN.SNGetDomain();
                    int      DtCount=0;
                    DtCount=Dt03.Subtract(Dt01).Days;
                    if(string.Compare(mProduct,SNProduct)!=0)
                    {
                        mStr="<font color=\"#ff0000\">对不起，序列号认证失败</font>"
                            +"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"
                            +"<a href=\"key.aspx\">已有序列号</a>"
                            +"&nbsp;&nbsp;&nbsp;&nbsp;"
                            +"<a href=\"http://www.vendor.example\" target=\"_blank\">申请序列号</a>";
                    }
                    else if(string.Compare(Dt02,SNDomain)!=0)
                    {
                        mStr="<font color=\"#ff0000\">对不起，序列号认证失败</font>"
                            +"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"
                            +"<a href=\"key.aspx\">已有序列号</a>"
                            +"&nbsp;&nbsp;&nbsp;&nbsp;"
                            +"<a href=\"http://www.vendor.example\" target=\"_blank\">申请序列号</a>";
                    }
                    else if(DtCount<11)
                    {
                        mStr="<font color=\"#ff0000\">对不起，序列号认证失效</font>"
                            +"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"
                            +"<a href=\"key.aspx\">已有序列号</a>"
                            +"&nbsp;&nbsp;&nbsp;&nbsp;"
                            +"<a href=\"http://www.vendor.example\" target=\"_blank\">申请序列号</a>";
                    }
            }

            }catch(Exception e){
                HttpContext.Current.Response.Write("[尊重创新]<br/>"+e.Message);
                HttpContext.Current.Response.End();
            }
            return mStr;
        }
        #endregion
    }
}
