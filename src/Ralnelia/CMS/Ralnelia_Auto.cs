/*
 * Inserts keyword links into HTML content and ranks keywords from config word lists. ALinkAdd
 * first hides existing anchors and the alt and title attributes behind numbered placeholders. It
 * then asks GetALinks for up to five keywords from the pipe-separated list in /xml/alinks.config
 * and orders them longest first through ALinkSort. Each keyword with a database row has its first
 * occurrence linked, and the placeholders are then restored. GetWords ranks terms from
 * /xml/qwords.config the same way but only returns them, and both ranking methods read their lists
 * through HtmlRead and count occurrences with FindKeyNum.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;


namespace Ralnelia.CMS
{
    public class Ralnelia_Auto
    {
        /// <summary>
        /// 根据关键词的分析关键词
        /// </summary>
        /// <param name="mContent">需要增加关键词的文本</param>
        /// <returns></returns>
        public static string ALinkAdd(string mContent)
        {
            // The untouched input is kept so that an exception in any later step returns the text
            // exactly as given.
            string mSource=mContent;
            try
            {
                int NumCount=0;
                List<string> mLink=new List<string>();
                // Existing anchors are hidden first so text inside them is never linked again.
                // Without RegexOptions.Singleline the dot does not match a newline, so only
                // anchors written on one line are matched. Replace swaps every copy of a matched
                // string, so two identical anchors both become the first placeholder.
                string pat=@"<a.*?>.*?</a>";
                MatchCollection mc = Regex.Matches(mContent, pat);
                foreach (Match mm in mc) 
                {
                    mLink.Add(mm.ToString());
                    mContent = mContent.Replace(mm.ToString(), "【♂" + NumCount.ToString() + "♀】");
                    NumCount++;
                }
                NumCount = 0;
                List<string> mAlts = new List<string>();
                // alt values are hidden behind markers of the form ♂n♂, so a keyword inside an
                // image description is not turned into a link.
                string pat1 = @"alt=""(.*?)""";
                MatchCollection mc1 = Regex.Matches(mContent, pat1);
                foreach (Match mm in mc1)
                {
                    mAlts.Add(mm.ToString());
                    mContent = mContent.Replace(mm.ToString(), "【♂" + NumCount.ToString() + "♂】");
                    NumCount++;
                }
                NumCount = 0;
                List<string> mTitles = new List<string>();
                // title values get a third marker shape, ♀n♀, so the three kinds of placeholder
                // can be told apart when they are restored.
                string pat2 = @"title=""(.*?)""";
                MatchCollection mc2 = Regex.Matches(mContent, pat2);
                foreach (Match mm in mc2)
                {
                    mTitles.Add(mm.ToString());
                    mContent = mContent.Replace(mm.ToString(), "【♀" + NumCount.ToString() + "♀】");
                    NumCount++;
                }
                //获取关键词
                string mTags=GetALinks(mContent);
                // Longer keywords are handled first. Once "abc" is linked it becomes a
                // placeholder, so a shorter "ab" can no longer match inside it.
                mTags=Ralnelia_Auto.ALinkSort(mTags);
                string[] lists=mTags.Split(',');
                foreach(string list in lists)
                {
                    // A keyword is linked only if it has a row in Ralnelia_ALinks. Only its first
                    // occurrence is linked.
                    SqlDataReader dr=Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_ALinks] where [LinkName]='"+list.Replace("'","''")+"'");
                    if(dr.Read())
                    {
                        // String.IndexOf(string) compares using the current culture.
                        int mIndexOf=mContent.IndexOf(list);
                        if(mIndexOf>-1)
                        {
                            // The new link is kept as a placeholder too, so a later keyword is never
                            // found inside its URL or description.
                            mContent=mContent.Remove(mIndexOf,list.Length).Insert(mIndexOf,"【♂"+mLink.Count.ToString()+"♀】");
                            // The URL and the description pass through
                            // Ralnelia_Function.OutputText, and the keyword text goes into the
                            // link unchanged.
                            mLink.Add("<a href=\""
                                +Ralnelia_Function.OutputText(dr["LinkUrl"].ToString())
                                +"\" target=\"_blank\" title=\""
                                +Ralnelia_Function.OutputText(dr["LinkDes"].ToString())
                                +"\">"+list+"</a>");
                            
                        }
                    }
                    // The reader is closed on every pass, whether or not a row was found.
                    dr.Close();
                    dr.Dispose();
                }
                NumCount = 0;
                // Titles are restored first, then alts, then anchors. Each pattern matches only
                // its own marker shape.
                string pat5 = @"【♀([\d]+)♀】";
                MatchCollection mc5 = Regex.Matches(mContent, pat5);
                foreach (Match mm in mc5)
                {
                    // This assumes the placeholders still appear in the same order and count as
                    // they were created. An index error is swallowed by the catch, which returns
                    // the text as it was given.
                    mContent = mContent.Replace(mm.ToString(), mTitles[NumCount]);
                    NumCount++;
                }
                NumCount = 0;
                string pat4 = @"【♂([\d]+)♂】";
                MatchCollection mc4 = Regex.Matches(mContent, pat4);
                foreach (Match mm in mc4)
                {
                    mContent = mContent.Replace(mm.ToString(), mAlts[NumCount]);
                    NumCount++;
                }
                // Markers of the form ♂n♀ cover both the original anchors and the added links and
                // are looked up by the captured number.
                string pat3 = @"【♂([\d]+)♀】";
                MatchCollection mc3 = Regex.Matches(mContent, pat3);
                foreach (Match mm in mc3)
                {
                    // Anchors are restored by their number: the added links stand in text order,
                    // not in the order they were created.
                    mContent = mContent.Replace(mm.ToString(), mLink[Convert.ToInt32(mm.Groups[1].Value)]);
                }
            }catch{mContent=mSource;}
            return mContent;
        }
        /// <summary>
        /// 关联关键词排序，字数由大到小
        /// </summary>
        /// <param name="mTags"></param>
        /// <returns></returns>
        private static string ALinkSort(string mTags)
        {
            // Sorts the comma-separated keywords by length, longest first. A keyword is dropped
            // when it already occurs anywhere in the string being built, so "ab,abc" gives "abc".
            // Array.Sort is not stable, so keywords of equal length may change order.
            string mStr="";
            try
            {
                string[] TagAll=mTags.Split(',');
                Array.Sort(TagAll,delegate(string str1,string str2) { 
                    return str2.Length-str1.Length;
                });
                foreach(string mInfo in TagAll)
                {
                    if(mStr.IndexOf(mInfo)<0)
                    {
                        mStr+=mInfo+",";
                    }
                }
                mStr=mStr.TrimEnd(',');
            }catch(Exception e){
                // On failure the error text is written and the response is ended.
                HttpContext.Current.Response.Write("关联关键词排序<br/>"+e.Message);
                HttpContext.Current.Response.End();
            }
            return mStr;
        }
        /// <summary>
        /// 关联关键词语法
        /// 从XML中匹配
        /// </summary>
        /// <param name="mStr"></param>
        /// <returns></returns>
        public static string GetALinks(string mStr)
        {
            // Collects up to five tags in passes with thresholds 4 down to 0, taking a tag in the
            // first pass where its count exceeds the threshold. With counts A=6, B=2, C=1, pass 4
            // takes A, pass 1 takes B and pass 0 takes C, giving "A,B,C". Within a pass, config
            // order decides.
            string mStrCnt="";
            try
            {
                int mTagCount=5;//显示个数
                int[] moption=new int[]{4,3,2,1,0};
                string mPath="/xml/alinks.config";
                // If the file cannot be read, HtmlRead returns its fallback message, and that
                // message is then split as a one-entry list.
                string mTabs=HtmlRead(mPath).Trim();
                string[] mTabsArray=mTabs.Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
                int mCount=0;
                foreach(int k in moption)
                {
                    foreach(string tag in mTabsArray)
                    {
                        if(mCount>=mTagCount){break;}
                        if(FindKeyNum(mStr,tag)>k)
                        {
                            // This is a substring test on the result so far, so a tag contained in
                            // an already chosen tag is skipped.
                            if(mStrCnt.IndexOf(tag)<0)
                            {
                                mStrCnt+=tag+",";
                                mCount++;
                            }
                        }
                    }
                    if(mCount>=mTagCount){break;}
                }
                // The trailing comma is removed. An empty result stays empty.
                if(mStrCnt.Length>1)
                {
                    mStrCnt=mStrCnt.Substring(0,mStrCnt.Length-1);
                }
            }catch(Exception ex){
                HttpContext.Current.Response.Write("T01.2"+ex.Message);
                HttpContext.Current.Response.End();
            }
            return mStrCnt;
        }
     
        /// <summary>
        /// 分词语法
        /// 从XML中匹配
        /// </summary>
        /// <param name="mStr"></param>
        /// <returns></returns>
        public static string GetWords(string mStr)
        {
            // Uses the same tiered counting and five-tag limit as GetALinks, but reads the list
            // from /xml/qwords.config.
            string mStrCnt="";
            try
            {
                int mTagCount=5;//显示个数
                int[] moption=new int[]{4,3,2,1,0};
                string mPath="/xml/qwords.config";
                string mTabs=HtmlRead(mPath).Trim();
                string[] mTabsArray=mTabs.Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
                int mCount=0;
                foreach(int k in moption)
                {
                    foreach(string tag in mTabsArray)
                    {
                        if(mCount>=mTagCount){break;}
                        if(FindKeyNum(mStr,tag)>k)
                        {
                            if(mStrCnt.IndexOf(tag)<0)
                            {
                                mStrCnt+=tag+",";
                                mCount++;
                            }
                        }
                    }
                    if(mCount>=mTagCount){break;}
                }
                if(mStrCnt.Length>1)
                {
                    mStrCnt=mStrCnt.Substring(0,mStrCnt.Length-1);
                }
            }catch(Exception ex){
                HttpContext.Current.Response.Write("T01.2"+ex.Message);
                HttpContext.Current.Response.End();
            }
            return mStrCnt;
        }

        /// <summary>
        /// 读取静态资源文件内容
        /// </summary>
        /// <param name="HtmlPath"></param>
        /// <returns></returns>
        private static string HtmlRead(string HtmlPath)
        {
            // Returns the fallback message when the path is empty or when reading fails. Any read
            // error is swallowed and the file is decoded as UTF-8.
            string mStr="模板不存在!";
            try
            {
                if(string.Compare(HtmlPath,"")!=0)
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(HttpContext.Current.Server.MapPath(HtmlPath), System.Text.Encoding.GetEncoding("utf-8"));
                    mStr=sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch{}
            return mStr;
        }
        /// <summary>
        /// Counts non-overlapping occurrences from the length lost by removing them. For "abab"
        /// with key "ab", the removal leaves "", and 4/2 gives 2.
        /// </summary>
        private static int FindKeyNum(string mStr,string mKey)
        {
            int mInt=0;
            try
            {
                // String.Replace throws ArgumentException for an empty key, which ends the
                // response with the T02 message.
                string emStr=mStr.Replace(mKey,"");
                int mInteger=mStr.Length-emStr.Length;
                if(mInteger>0)
                {
                    mInt=mInteger/mKey.Length;
                }
            }catch(Exception ex){
                HttpContext.Current.Response.Write("T02"+ex.Message);
                HttpContext.Current.Response.End();
            }
            return mInt;
        }
    }
}
