/*
 * Stores and reads a serial number kept in one XML file. SNCreate overwrites the file with a
 * single SNConfig/SN element. Each getter reads the file again through SNGroups, which checks the
 * shape and returns eight upper-cased groups. SNGetDomain joins groups 1–4 into 32 hex characters,
 * the same form XGetDomain produces for a host name. A missing or malformed serial gives "" or
 * DateTime.MinValue, not an exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace Ralnelia.CMS
{
    /// <summary>
    /// 网站序列号：保存于 /xml/snconfig.config
    /// 格式为8组8位十六进制数：1-4组为授权域名MD5，5-7组为产品名称，第8组为到期日期(yyyyMMdd)
    /// </summary>
    public class Ralnelia_SN
    {
        static string _SNPath = "/xml/snconfig.config";

        /// <summary>
        /// 保存序列号（替换原有序列号）
        /// </summary>
        public static void SNCreate(string mSN)
        {
            XmlDocument mXml = new XmlDocument();
            XmlElement mRoot = mXml.CreateElement("SNConfig");
            XmlElement mNode = mXml.CreateElement("SN");
            mNode.InnerText = mSN;
            mRoot.AppendChild(mNode);
            mXml.AppendChild(mRoot);
            mXml.Save(HttpContext.Current.Server.MapPath(_SNPath));
        }

        //读取序列号各组，无序列号或格式不对时为null
        private static string[] SNGroups()
        {
            if (!File.Exists(HttpContext.Current.Server.MapPath(_SNPath)))
            {
                return null;
            }
            string mSN = Ralnelia_Function.XMLRead(_SNPath, "SNConfig.SN").Trim();
            // The value is trimmed first; it needs exactly eight groups of eight hex digits joined
            // by seven dashes.
            if (!Regex.IsMatch(mSN, "^([0-9A-Fa-f]{8}-){7}[0-9A-Fa-f]{8}$"))
            {
                return null;
            }
            // Upper-casing matches the uppercase hash from Ralnelia_Function.MD5.
            return mSN.ToUpper().Split('-');
        }

        /// <summary>
        /// 序列号中的域名MD5
        /// </summary>
        public static string SNGetDomain()
        {
            string[] mGroups = SNGroups();
            if (mGroups == null)
            {
                return "";
            }
            return mGroups[0] + mGroups[1] + mGroups[2] + mGroups[3];
        }

        /// <summary>
        /// 序列号中的产品名称
        /// </summary>
        public static string SNGetProduct()
        {
            string[] mGroups = SNGroups();
            if (mGroups == null)
            {
                return "";
            }
            string mHex = mGroups[4] + mGroups[5] + mGroups[6];
            StringBuilder mStr = new StringBuilder();
            // The 24 hex digits are read as 12 two-digit codes, one character each (0–255). A 00
            // pair ends the name, so a shorter name is padded with zeros.
            for (int i = 0; i < mHex.Length; i += 2)
            {
                int mChar = Convert.ToInt32(mHex.Substring(i, 2), 16);
                if (mChar == 0)
                {
                    break;
                }
                mStr.Append((char)mChar);
            }
            return mStr.ToString();
        }

        /// <summary>
        /// 序列号中的到期日期
        /// </summary>
        public static DateTime XGetDate()
        {
            string[] mGroups = SNGroups();
            DateTime mDate;
            // Hex letters or an impossible date in group 8 give DateTime.MinValue, the same as a
            // missing serial.
            if (mGroups == null || !DateTime.TryParseExact(mGroups[7], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out mDate))
            {
                return DateTime.MinValue;
            }
            return mDate;
        }

        /// <summary>
        /// 域名的MD5（小写，去掉开头的www.）
        /// </summary>
        public static string XGetDomain(string mDomain)
        {
            mDomain = mDomain.ToLower();
            if (mDomain.StartsWith("www."))
            {
                mDomain = mDomain.Substring(4);
            }
            return Ralnelia_Function.MD5(mDomain);
        }
    }
}
