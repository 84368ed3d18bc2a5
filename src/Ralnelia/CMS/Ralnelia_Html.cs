/*
 * Builds static HTML files from templates plus database rows, and renders the search page on
 * request. Templates are read with newlines swapped for a marker so that the single-line `.*?` tag
 * regexes can match blocks spread over several lines. Placeholders are then filled in a fixed
 * order: loop, about and column blocks first, then site values, then the page's own column and
 * info fields. HtmlCreate restores the newlines, optionally compresses, and writes the file.
 * HtmlInfo, HtmlColumn, HtmlIndex and gHtmlAll drive generation and write each page's URL back to
 * the database, while Search returns its page as a string.
 */
using System;
using System.Web;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;


namespace Ralnelia.CMS
{
    /// <summary>
    /// Every member is static, and the config-derived fields are shared across all requests. Most
    /// helpers report failure by writing an error code and the exception message to the current
    /// HTTP response and then ending it, so callers rarely see the exception.
    /// </summary>
    public class Ralnelia_Html
    {
        // 压缩代码标记
        static int gCodeCompress = Convert.ToInt32(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.CodeCompress"));
        // 服务器存放路径信息
        static     string gDirInfo = Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.DirInfo");
        // 存放模型
        static     string gModelInfo = Ralnelia_Function.OutputText(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.ModelInfo"));  //信息
        /// <summary>
        /// URL template for info whose column is not of type 2 (GetFileUrl type 2). Like the other
        /// model templates, it can hold {dir:info}, {dir:column}, {dir:year}, {dir:month},
        /// {dir:day} and {dir:fname}.
        /// </summary>
        static     string gModelPage = Ralnelia_Function.OutputText(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.ModelPage"));   //单网页
        /// <summary>
        /// URL template for column list pages (GetFileUrl type 3). HtmlColumn passes the current
        /// time and an empty file name, so the date placeholders resolve to today and {dir:fname}
        /// resolves to nothing.
        /// </summary>
        static     string gModelColumn = Ralnelia_Function.OutputText(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.ModelColumn"));//栏目

        
        /// <summary>
        /// The class holds no instance state, so this constructor does nothing.
        /// </summary>
        public Ralnelia_Html()
        {
        }
        /// <summary>
        /// 注入更新(程序冷启动)
        /// </summary>

        public static void UpBuild()
        {
            //压缩代码标记
            gCodeCompress = Convert.ToInt32(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.CodeCompress"));
            //服务器存放路径信息
            gDirInfo = Ralnelia_Function.OutputText(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.DirInfo"));
            //存放模型
            gModelInfo = Ralnelia_Function.OutputText(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.ModelInfo"));  //信息
            // Re-reading the config here replaces the values captured when the type was first
            // loaded, so config edits take effect without a restart. Unlike the field initializer,
            // DirInfo is also passed through OutputText here.
            gModelPage = Ralnelia_Function.OutputText(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.ModelPage"));   //单网页
            gModelColumn = Ralnelia_Function.OutputText(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.ModelColumn"));//栏目
        }
        #region"生成静态页面- 信息- 生成新链接(内页)"

        //生成新的URl
        private static string GetFileUrl(int mType, string mColumnDir, DateTime mAddTime, string mVisitFile)
        {
           
            // Picks a URL template by mType and fills its placeholders. An mType other than 1, 2
            // or 3 leaves the template empty, so the result is "".
            string returnURL = "";
            try
            {
                // Type 1 is used for info in columns of ColumnType 2, type 2 for info in other
                // columns, and type 3 for column list pages.
                if (mType == 1)
                {
                    returnURL = gModelInfo;
                }
                if (mType == 2)
                {
                    returnURL = gModelPage;
                }
                if (mType == 3)
                {
                    returnURL = gModelColumn;
                }
                // Worked example: template "{dir:info}/{dir:column}/{dir:fname}.html" with DirInfo
                // "html", column dir "news" and file "123" gives "html/news/123.html". Date parts
                // use two-digit month and day.
                returnURL = returnURL.Replace("{dir:info}", gDirInfo);
                returnURL = returnURL.Replace("{dir:column}", mColumnDir);
                returnURL = returnURL.Replace("{dir:year}", mAddTime.ToString("yyyy"));
                returnURL = returnURL.Replace("{dir:month}", mAddTime.ToString("MM"));
                returnURL = returnURL.Replace("{dir:day}", mAddTime.ToString("dd"));
                returnURL = returnURL.Replace("{dir:fname}", mVisitFile);
                // These collapse the doubled slashes left by empty placeholders. For example, an
                // empty column dir turns "html//123.html" into "html/123.html". The triple form is
                // replaced first so that a run of three slashes also ends as one.
                returnURL = returnURL.Replace("///", "/");
                returnURL = returnURL.Replace("//", "/");
            }
            catch
            {
            }
            // Any exception is swallowed, and whatever had been built so far is returned.
            return returnURL;
        }

        //生成新的路径
        private static string GetFilePath(string mFileUrl, int mPage)
        {
            // Turns a site URL into a root-relative file path. A path not ending in ".html" is
            // treated as a directory and gets "index.html" added.
            string returnURL = "";
            try
            {

                //返回格式已加入“相对路径”/

                returnURL = mFileUrl;
                // An empty mFileUrl makes Substring throw; the catch then returns the empty input
                // unchanged.
                if (string.Compare(returnURL.Substring(0, 1), "/") != 0)
                {
                    returnURL = "/" + returnURL;
                }
                // Example: "news/abc" becomes "/news/abc", then "/news/abc/index.html".
                if (!returnURL.EndsWith(".html"))
                {
                    returnURL = returnURL + "/index.html";
                }
                returnURL = returnURL.Replace("//", "/");
                if (mPage > 1)
                {
                    // Page numbers above 1 are inserted before the 5-character ".html" suffix, so
                    // page 3 of the example gives "/news/abc/index_3.html". Page 0 or 1 keeps
                    // plain "index.html", which matches the links HtmlPage builds.
                    returnURL = returnURL.Insert(returnURL.Length - 5, "_" + mPage);
                }
            }
            catch
            {
            }
            return returnURL;
        }

        //压缩HTML页面
        private static string CodeCompress(string strHTML)
        {
            // The first two patterns remove whitespace that follows a '>' and runs up to a line
            // break. The third removes whitespace between adjacent tags, so "</a>\n  <b>" becomes
            // "</a><b>". Text between tags keeps its spaces.
            strHTML = Regex.Replace(strHTML, ">\\s+\\r", ">");
            strHTML = Regex.Replace(strHTML, ">\\s+\\n", ">");
            strHTML = Regex.Replace(strHTML, ">\\s+<", "><");
            return strHTML;
        }

        //读取模板
        private static string HtmlRead(string HtmlPath)
        {
            // Returned unchanged when the path is empty or reading fails, so the placeholder
            // message ends up as the page body instead of an exception.
            string returnStr = "模板不存在!";
            try
            {
                // The path is site-relative and is mapped to disk through Server.MapPath, so it
                // needs a live HttpContext.
                if (string.Compare(HtmlPath, "") != 0)
                {
                    //同样，采用StreamReader类来读取服务器上的HTML模板文件
                    StreamReader objHtml = new StreamReader(HttpContext.Current.Server.MapPath(HtmlPath), Encoding.GetEncoding("utf-8"));//指定读取文本格式
                    returnStr = objHtml.ReadToEnd();
                    objHtml.Close();
                    // Newlines become the marker string because the tag regexes use `.*?` without
                    // Singleline mode and would otherwise stop at line ends. HtmlCreate and Search
                    // put the newlines back.
                    returnStr = returnStr.Replace("\n", "【■▲■】");
                }
            }
            catch
            {
            }
            return returnStr;
        }


        //生成页面
        private static void HtmlCreate(string fileContent, string filePath)
        {
            //首先取得要生成的路径中的目录信息("\aaa\bbb\111.htm")
            string dirPath = filePath.Substring(0, filePath.LastIndexOf("/"));
            //如果用户指定的目录不存在,则创建之(判断物理路径)
            if (!Directory.Exists(HttpContext.Current.Server.MapPath(dirPath)))
            {
                // This runs outside the try, so a directory failure propagates to the caller
                // instead of being written to the response. filePath must contain '/', because
                // dirPath is cut at its last slash.
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(dirPath));
            }
            //现在创建用户指定的HTML文件
            try
            {
                // The marker is restored before compression so that CodeCompress sees the real
                // line breaks it targets.
                fileContent = fileContent.Replace("【■▲■】", "\n");
                // Only the value 1 enables compression. Any other config value writes the content
                // as is.
                if (gCodeCompress == 1)
                {
                    fileContent = CodeCompress(fileContent);
                }
                //创建文件
                StreamWriter stream = new StreamWriter(HttpContext.Current.Server.MapPath(filePath), false, Encoding.GetEncoding("utf-8"));
                stream.Write(fileContent);

                stream.Flush();
                stream.Close();
            }
            catch (Exception ex)
            {
                // The existing file is overwritten (append is false) and written as UTF-8. A write
                // failure is reported with code Htm_A02 and ends the response.
                HttpContext.Current.Response.Write("Htm_A02" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }

        //SQL 文本转义
        private static string SqlText(string mText)
        {
            // A null input gives "", so callers can concatenate the result into SQL without a null
            // check.
            if (mText == null)
            {
                return "";
            }
            // Doubling single quotes keeps text inside a quoted SQL literal; for example "it's"
            // becomes "it''s".
            return mText.Replace("'", "''");
        }

        //SQL LIKE 文本转义
        private static string SqlLikeText(string mText)
        {
            // '[' is escaped first, because the later replacements add brackets that must not be
            // escaped again. Example: "50%_off" becomes "50[%][_]off", which LIKE then matches
            // literally.
            return SqlText(mText).Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }

        #endregion

        #region"生成静态页面- 信息- 替换网址"

        //替换网址
        private static string SiteE(string strHtml)
        {
            try
            {
                // The site values are read from the XML config on every call. CSS, script and
                // image paths are rewritten before LabelE runs, so any paths that arrive through
                // label content are left as the labels store them.
                strHtml = strHtml.Replace("{site:url}", Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteUrl"));
                strHtml = strHtml.Replace("{site:name}", Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteName"));
                strHtml = strHtml.Replace("{site:keywords}", Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteKey"));
                strHtml = strHtml.Replace("{site:description}", Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteDes"));
                //css  
                strHtml = comp_css(strHtml);
                strHtml = comp_js(strHtml);
                //pic
                strHtml = comp_pic(strHtml);
                //LabelE
                strHtml = LabelE(strHtml);
            }
            catch (Exception ex)
            {
                // All failures in the site, path and label steps end the response with code
                // Htm_E01.
                HttpContext.Current.Response.Write("Htm_E01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return strHtml;
        }

        //自定义标签替换第二步(性能优化)
        private static string LabelE(string strHtml)
        {
            try
            {
                // These repeat SiteE's site replacements, so at this point they only act on tokens
                // that earlier steps left behind.
                strHtml = strHtml.Replace("{site:name}", Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteName"));
                strHtml = strHtml.Replace("{site:keywords}", Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteKey"));
                strHtml = strHtml.Replace("{site:description}", Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteDes"));
                //遍历标签库
                SqlDataReader rsLabel = Ralnelia_SqlHelper.ExecuteReader("SELECT  * FROM [Ralnelia_Label]  ORDER BY  [LabelID]");
                // Labels are applied in LabelID order. A label whose content contains another
                // label's token is expanded only when that other label has a higher LabelID.
                while (rsLabel.Read())
                {
                    strHtml = strHtml.Replace("{label_" + Ralnelia_Function.OutputText(rsLabel["LabelName"].ToString()) + "}", Ralnelia_Function.OutputText(rsLabel["LabelContent"].ToString()));
                }
                rsLabel.Close();
                rsLabel.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return strHtml;
        }

        //替换{column}
        private static string ColumnE(string strHtml, int mColumnID)
        {
            try
            {
                // Fills the {column:...} tokens from one column row. If no row matches, the HTML
                // is returned untouched, tokens included.
                SqlDataReader rsColumn = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] where [ColumnID]=" + mColumnID + "");
                if (rsColumn.Read())
                {
                    strHtml = strHtml.Replace("{column:id}", rsColumn["ColumnID"].ToString());
                    strHtml = strHtml.Replace("{column:name}", Ralnelia_Function.OutputText(rsColumn["ColumnName"].ToString()));
                    strHtml = strHtml.Replace("{column:keywords}", Ralnelia_Function.OutputText(rsColumn["Keywords"].ToString()));
                    strHtml = strHtml.Replace("{column:description}", Ralnelia_Function.OutputText(rsColumn["Description"].ToString()));
                    strHtml = strHtml.Replace("{column:link}", rsColumn["VisitURL"].ToString());
                    // The parent column feeds the {column:f...} tokens. When no row has the
                    // parent's ID (for example ParentID 0), those tokens stay in the output.
                    SqlDataReader fColumn = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] where [ColumnID]=" + Convert.ToInt32(rsColumn["ParentID"].ToString()) + "");
                    if (fColumn.Read())
                    {
                        //顶级栏目
                        strHtml = strHtml.Replace("{column:fid}", fColumn["ColumnID"].ToString());
                        strHtml = strHtml.Replace("{column:fname}", Ralnelia_Function.OutputText(fColumn["ColumnName"].ToString()));
                        strHtml = strHtml.Replace("{column:flink}", fColumn["VisitURL"].ToString());
                    }
                    fColumn.Close();
                    fColumn.Dispose();
                }
                rsColumn.Close();
                rsColumn.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E02" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return strHtml;
        }
        //替换{info}
        private static string InfoE(string strHtml, int mInfoID)
        {
            try
            {
                // Fills every {info:...} token from one info row, looked up by ID, whatever its
                // IsAudit value. An unknown ID returns the HTML unchanged.
                SqlDataReader rsInfo = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Info] where [InfoID]=" + mInfoID + "");
                if (rsInfo.Read())
                {
                    // The {info:ispic} blocks are resolved first, so the tokens inside a kept
                    // block are filled by the replacements that follow.
                    strHtml = InfoPicE(strHtml, rsInfo["InfoPic"].ToString());//配图
                    strHtml = strHtml.Replace("{info:id}", rsInfo["InfoID"].ToString());
                    strHtml = strHtml.Replace("{info:title}", Ralnelia_Function.OutputText(rsInfo["Title"].ToString()));
                    // An empty FontColor gives a plain title. Otherwise {info:ctitle} is wrapped
                    // in a font tag with that colour.
                    if (string.Compare(rsInfo["FontColor"].ToString(), "") == 0)
                    {
                        strHtml = strHtml.Replace("{info:ctitle}", Ralnelia_Function.OutputText(rsInfo["Title"].ToString()));
                    }
                    else
                    {
                        strHtml = strHtml.Replace("{info:ctitle}", "<font color=\"" + rsInfo["FontColor"].ToString() + "\">" + Ralnelia_Function.OutputText(rsInfo["Title"].ToString()) + "</font>");
                    }
                    strHtml = strHtml.Replace("{info:pic}", rsInfo["InfoPic"].ToString());
                    strHtml = strHtml.Replace("{info:intro}", Ralnelia_Function.OutputText(rsInfo["Intro"].ToString()));
                    // Content is passed through Ralnelia_Auto.ALinkAdd after OutputText, before it
                    // is inserted.
                    strHtml = strHtml.Replace("{info:content}", Ralnelia_Auto.ALinkAdd(Ralnelia_Function.OutputText(rsInfo["Content"].ToString()))); //外链字符替换
                    strHtml = strHtml.Replace("{info:author}", Ralnelia_Function.OutputText(rsInfo["Author"].ToString()));
                    strHtml = strHtml.Replace("{info:copyfrom}", Ralnelia_Function.OutputText(rsInfo["CopyFrom"].ToString()));
                    strHtml = strHtml.Replace("{info:time}", Convert.ToDateTime(rsInfo["PubTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
                    strHtml = strHtml.Replace("{info:date}", Convert.ToDateTime(rsInfo["PubTime"].ToString()).ToString("yyyy-MM-dd"));
                    strHtml = strHtml.Replace("{info:keywords}", Ralnelia_Function.OutputText(rsInfo["Keywords"].ToString()));
                    strHtml = strHtml.Replace("{info:description}", Ralnelia_Function.OutputText(rsInfo["Description"].ToString()));
                    strHtml = strHtml.Replace("{info:link}", rsInfo["VisitURL"].ToString());
                    // The plain-token replacements above leave the parameterized forms such as
                    // {info:title(20)} alone, because those differ at the '(' character. The
                    // cut-length variants are handled here.
                    strHtml = InfoTitleE(strHtml, Ralnelia_Function.OutputText(rsInfo["Title"].ToString()));
                    strHtml = InfoTitleEC(strHtml, Ralnelia_Function.OutputText(rsInfo["Title"].ToString()), rsInfo["FontColor"].ToString());
                    strHtml = InfoIntroE(strHtml, Ralnelia_Function.OutputText(rsInfo["Intro"].ToString()));
                    // The view counter is emitted as a script tag pointing at ViewCount.aspx with
                    // this info's ID, so counts stay live on a static page.
                    strHtml = strHtml.Replace("{info:views}", "<script type=\"text/javascript\" src=\"/common/ViewCount.aspx?ID=" + rsInfo["InfoID"].ToString() + "\"></script>");
                    strHtml = strHtml.Replace("{info:views_tj}", "<script type=\"text/javascript\" src=\"/common/ViewCount.aspx?ID=" + rsInfo["InfoID"].ToString() + "&tj=true\"></script>");
                }
                rsInfo.Close();
                rsInfo.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return strHtml;
        }
        //信息-标题截取
        private static string InfoTitleE(string returnStr, string mTitle)
        {
            try
            {
                // Matches tokens such as {info:title(20)}, where the number inside the parentheses
                // is the cut length passed to stringCut.
                string matchRST = @"\{info:title\(.*?\)\}";//读取全部

                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    // Traced for "{info:title(20)}": '(' is at index 11 and ')' at 14.
                    // Substring(12, 14 - 12) gives "20". The constant 12 equals the length of
                    // "{info:title(", so the arithmetic holds only for this exact prefix.
                    string mTitle2 = Ralnelia_Function.stringCut(mTitle, Convert.ToInt32((mTag.ToString().Substring(mTag.ToString().IndexOf("(") + 1, mTag.ToString().IndexOf(")") - 12)).Trim()));
                    returnStr = returnStr.Replace(mTag.ToString(), mTitle2);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //信息-彩色标题截取
        private static string InfoTitleEC(string returnStr, string mTitle, string mFontColor)
        {
            try
            {
                string matchRST = @"\{info:ctitle\(.*?\)\}";//读取全部

                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    // The same arithmetic with 13, the length of "{info:ctitle(". A non-numeric
                    // length makes Convert.ToInt32 throw and ends the response with Htm_E03.
                    string mTitle2 = Ralnelia_Function.stringCut(mTitle, Convert.ToInt32((mTag.ToString().Substring(mTag.ToString().IndexOf("(") + 1, mTag.ToString().IndexOf(")") - 13)).Trim()));
                    if (string.Compare(mFontColor, "") == 0)
                    {
                        returnStr = returnStr.Replace(mTag.ToString(), mTitle2);
                    }
                    else
                    {
                        returnStr = returnStr.Replace(mTag.ToString(), "<font color=\"" + mFontColor + "\">" + mTitle2 + "</font>");
                    }
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //信息-简介截取
        private static string InfoIntroE(string returnStr, string mIntro)
        {
            try
            {
                string matchRST = @"\{info:intro\(.*?\)\}";//读取全部

                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    // The prefix "{info:intro(" is also 12 characters long, so the offset is
                    // reused from InfoTitleE.
                    string mIntro2 = Ralnelia_Function.stringCut(mIntro, Convert.ToInt32((mTag.ToString().Substring(mTag.ToString().IndexOf("(") + 1, mTag.ToString().IndexOf(")") - 12)).Trim()));
                    returnStr = returnStr.Replace(mTag.ToString(), mIntro2);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //信息-配图判断
        private static string InfoPicE(string returnStr, string mPic)
        {
            try
            {
                // Matches each {info:ispic}...{/info:ispic} block. The lazy `.*?` relies on
                // HtmlRead having removed the newlines.
                string matchRST = @"\{info:ispic\}.*?\{\/info:ispic\}";//读取全部

                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    // With no picture, each whole block is deleted. With a picture, every marker
                    // is stripped in the first pass, so later matches find nothing left to
                    // replace.
                    if (string.Compare(mPic, "") == 0)
                    {
                        returnStr = returnStr.Replace(mTag.ToString(), "");
                    }
                    else
                    {
                        returnStr = returnStr.Replace("{info:ispic}", "");
                        returnStr = returnStr.Replace("{/info:ispic}", "");
                    }
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //替换{next}{perve}
        private static string PNextE(string strHtml, int mInfoID, int mColumnID)
        {
            try
            {
                // "prelink" takes the nearest higher InfoID in the same column and "nextlink" the
                // nearest lower one, each among rows with [IsAudit]=0.
                SqlDataReader rsPNext = Ralnelia_SqlHelper.ExecuteReader("select top 1 * from [Ralnelia_Info] where [IsAudit]=0 and [ColumnID]=" + mColumnID + " and [InfoID]>" + mInfoID + " order by [InfoID] ASC");
                if (rsPNext.Read())
                {
                    strHtml = strHtml.Replace("{info:prelink}", rsPNext["VisitURL"].ToString());
                    strHtml = strHtml.Replace("{info:prename}", Ralnelia_Function.OutputText(rsPNext["Title"].ToString()));
                }
                else
                {
                    // When there is no neighbour, the link becomes "#" and the name a fixed text,
                    // so the template never shows a raw token.
                    strHtml = strHtml.Replace("{info:prelink}", "#");
                    strHtml = strHtml.Replace("{info:prename}", "没有了");
                }
                rsPNext.Close();
                rsPNext.Dispose();
                // The lower-ID neighbour is queried separately in descending order, so TOP 1
                // returns the closest one.
                SqlDataReader rsPNext1 = Ralnelia_SqlHelper.ExecuteReader("select top 1 * from [Ralnelia_Info] where [IsAudit]=0 and [ColumnID]=" + mColumnID + " and  [InfoID]<" + mInfoID + " order by [InfoID] DESC");
                if (rsPNext1.Read())
                {
                    strHtml = strHtml.Replace("{info:nextlink}", rsPNext1["VisitURL"].ToString());
                    strHtml = strHtml.Replace("{info:nextname}", Ralnelia_Function.OutputText(rsPNext1["Title"].ToString()));

                }
                else
                {
                    strHtml = strHtml.Replace("{info:nextlink}", "#");
                    strHtml = strHtml.Replace("{info:nextname}", "没有了");
                }
                rsPNext1.Close();
                rsPNext1.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_E04" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return strHtml;
        }
        //(CSS代码)相对路径
        private static string comp_css(string strHtml)
        {
            string returnStr = "";
            try
            {
                returnStr = strHtml;
                // The lookbehind anchors on href inside a <link> tag, and the match is only the
                // attribute value, without its quotes.
                string pattern = @"(?i)(?<=<link[^>]*?href=['""])(?:[^/'""]*?)+([^'""]+?\.[^'""]+?)(?=['""])";
                MatchCollection mSTR = Regex.Matches(returnStr, pattern);
                foreach (Match mTag in mSTR)
                {
                    // String.Replace swaps every occurrence of the matched value in the whole
                    // page, not only the one inside the tag.
                    returnStr = returnStr.Replace(mTag.ToString(), comcssReplace(mTag.ToString()));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //(CSS代码)路径替换
        private static string comcssReplace(string TagStr)
        {
            string str = "";
            try
            {
                if (TagStr.LastIndexOf("template/") > -1 | TagStr.IndexOf("/") == 0 | TagStr.IndexOf("http://") == 0)
                {
                    str = TagStr;
                }
                else
                {
                    str = "/template/" + TagStr;
                }

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F00" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }
        //(Js代码)相对路径
        private static string comp_js(string strHtml)
        {
            string returnStr = "";
            try
            {
                returnStr = strHtml;
                // Same approach as comp_css, applied to src values of <script> tags.
                string pattern = @"(?i)(?<=<script[^>]*?src=['""])(?:[^/'""]*?)+([^'""]+?\.[^'""]+?)(?=['""])";
                MatchCollection mSTR = Regex.Matches(returnStr, pattern);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), comjsReplace(mTag.ToString()));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //(Js代码)路径替换
        private static string comjsReplace(string TagStr)
        {
            string str = "";
            try
            {
                // Same rule as comcssReplace: relative script paths are moved under /template/.
                if (TagStr.LastIndexOf("template/") > -1 | TagStr.IndexOf("/") == 0 | TagStr.IndexOf("http://") == 0)
                {
                    str = TagStr;
                }
                else
                {
                    str = "/template/" + TagStr;
                }

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F00" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }
        //(Pic代码)相对路径
        private static string comp_pic(string strHtml)
        {
            string returnStr = "";
            try
            {
                returnStr = strHtml;
                // Same approach again, for src values of <img> tags.
                string pattern = @"(?i)(?<=<img[^>]*?src=['""])(?:[^/'""]*?)+([^'""]+?\.[^'""]+?)(?=['""])";
                MatchCollection mSTR = Regex.Matches(returnStr, pattern);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), compicReplace(mTag.ToString()));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //(Pic代码)路径替换
        private static string compicReplace(string TagStr)
        {
            string str = "";
            try
            {
                // Same rule once more: relative image paths get the /template/ prefix.
                if (TagStr.LastIndexOf("template/") > -1 | TagStr.IndexOf("/") == 0 | TagStr.IndexOf("http://") == 0)
                {
                    str = TagStr;
                }
                else
                {
                    str = "/template/" + TagStr;
                }

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F00" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }
        #endregion

        #region"生成静态页面- 循环遍历"

        //.....栏目智能隐藏............
        //1.第一个
        private static string remove_fhide(string returnStr)
        {
            try
            {
                // Deletes each {ralnelia:fhide} block completely. columnReplace calls this for the
                // first item of a column list.
                string matchRST = @"\{ralnelia:fhide\}.*?\{\/ralnelia:fhide\}";//读取全部
                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("tb_01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //2.第一个
        private static string remove_fshow(string returnStr)
        {
            try
            {
                // Deletes {ralnelia:fshow} blocks. columnReplace uses this for every item except
                // the first.
                string matchRST = @"\{ralnelia:fshow\}.*?\{\/ralnelia:fshow\}";//读取全部
                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("tb_01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //3.最后一个
        private static string remove_lhide(string returnStr)
        {
            try
            {
                // Deletes {ralnelia:lhide} blocks, used for the last item of a column list.
                string matchRST = @"\{ralnelia:lhide\}.*?\{\/ralnelia:lhide\}";//读取全部
                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("tb_01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //4.最后一个
        private static string remove_lshow(string returnStr)
        {
            try
            {
                // Deletes {ralnelia:lshow} blocks, used for every item except the last.
                string matchRST = @"\{ralnelia:lshow\}.*?\{\/ralnelia:lshow\}";//读取全部
                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("tb_01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }

        //.......Loop遍历..............
        private static string f_loop(string strHtml)
        {
            string returnStr = "";
            try
            {
                returnStr = strHtml;
                // Each match runs from "{ralnelia:loop(" to the first closing tag, so loop blocks
                // cannot be nested.
                string pattern = @"\{ralnelia:loop\(.*?\{\/ralnelia:loop\}";
                MatchCollection mSTR = Regex.Matches(returnStr, pattern);
                foreach (Match mTag in mSTR)
                {
                    // Each block is replaced by its rendered rows. Two identical blocks are both
                    // replaced on the first pass, and the second pass finds nothing.
                    returnStr = returnStr.Replace(mTag.ToString(), loopReplace(mTag.ToString()));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //编写格式
        //.....条数,图片属性,排序方式,栏目ID(0表示全部)......
        //{ralnelia:loop(10,1,0,2|3)}{/ralnelia:loop}
        //{ralnelia:loop(10,0,7,0)}{/ralnelia:loop}

        private static string loopReplace(string TagStr)
        {
            string str = "";
            try
            {
                string strTag = "";
                string strHtml = "";
                // Takes the text between the first '(' and the first ')'. For
                // "{ralnelia:loop(10,1,0,2|3)}<li>{info:title}</li>{/ralnelia:loop}" this gives
                // "10,1,0,2|3".
                strTag = TagStr.Substring(TagStr.IndexOf("(") + 1, TagStr.IndexOf(")") - TagStr.IndexOf("(") - 1).Trim();
                string[] strPage = strTag.Split(',');
                // The row count is read from the first argument by ExportNumber, with 5 passed as
                // its second argument.
                int pageSize = Ralnelia_Function.ExportNumber(strPage[0], 5);//条数
                //图
                string wherePic = "";
                // Picture filter: 1 keeps rows with [IsPic]=1, 2 keeps rows with [IsPic]=0, and
                // any other value adds no filter.
                if (strPage.Length > 1)
                {
                    int wherePicI = Ralnelia_Function.ExportNumber(strPage[1], 0);
                    if (wherePicI == 1) { wherePic = " and [IsPic]=1 "; }
                    if (wherePicI == 2) { wherePic = " and [IsPic]=0 "; }
                }
                //排序
                string orderBY = "[PubTime] DESC,[InfoID] DESC";
                if (strPage.Length > 2)
                {
                    int orderBYI = Ralnelia_Function.ExportNumber(strPage[2], 0);
                    if (orderBYI == 1) { orderBY = "[IsElite] DESC,[PubTime] DESC,[InfoID] DESC"; }
                    if (orderBYI == 2) { orderBY = "[ViewCount] DESC,[PubTime] DESC,[InfoID] DESC"; }
                    // Order codes: 1 sorts elite first, 2 sorts by views, and 7 samples random
                    // IDs. Every other value keeps newest first.
                    if (orderBYI == 7)
                    {
                        //随机读取
                        int startID = 1;
                        // Random mode takes the highest InfoID among rows with [IsAudit]=0 and
                        // draws candidate IDs from 1 up to it. Gaps in the IDs and filtered rows
                        // can make fewer than pageSize rows come back.
                        int maxID = (int)Ralnelia_SqlHelper.ExecuteScalar("select top 1 [InfoID] from [Ralnelia_Info] where [IsAudit]=0 " + "" + "" + " order by [InfoID] DESC");
                        // Up to 19 extra candidates are drawn to make up for such misses, capped
                        // at maxID. For example, pageSize 10 with maxID 500 draws 29 distinct IDs.
                        int endID = pageSize + 19;
                        if (endID > maxID)
                        {
                            endID = maxID;
                        }

                        // The random IDs are appended to wherePic, so they combine with the
                        // picture filter and the column filter added below.
                        wherePic = wherePic + " and [InfoID] in (" + RandomID(startID, maxID, endID) + ") ";
                    }
                }
                //栏目
                if (strPage.Length > 3)
                {
                    // A fourth argument of "" or "0" limits rows to all columns of ColumnType 2.
                    // "2|3" or "2-3" becomes "in (2,3)". With fewer than four arguments, no column
                    // filter is applied at all.
                    if (string.Compare("", strPage[3]) != 0 & string.Compare("0", strPage[3]) != 0)
                    {
                        wherePic = wherePic + " and [ColumnID] in (" + strPage[3].Replace("|", ",").Replace("-", ",").Trim() + ") ";
                    }
                    else
                    {
                        wherePic = wherePic + " and [ColumnID] in (" + GetAColumnID() + ") ";
                    }
                }
                // The +2 skips both ")" and "}" of the opening tag, and the closing tag is then
                // removed. In the example this leaves "<li>{info:title}</li>" as the row template.
                strHtml = TagStr.Substring(TagStr.IndexOf(")") + 2).Replace("{/ralnelia:loop}", "");
                // Rows are limited to [IsAudit]=0. The final query looks like "select top 10 * ...
                // order by [PubTime] DESC,[InfoID] DESC".
                SqlDataReader rsLabels = Ralnelia_SqlHelper.ExecuteReader("select top " + pageSize + " * from [Ralnelia_Info] where [IsAudit]=0 " + wherePic + " order by " + orderBY + "");
                while (rsLabels.Read())
                {
                    // Every row renders a fresh copy of the body, first through InfoE and then
                    // through ColumnE, and the copies are concatenated in query order.
                    string tmpS = InfoE(strHtml, System.Convert.ToInt32(rsLabels["InfoID"].ToString()));
                    tmpS = ColumnE(tmpS, System.Convert.ToInt32(rsLabels["ColumnID"].ToString()));
                    str = str + tmpS;
                }
                rsLabels.Close();
                rsLabels.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }

        /// <summary>
        /// minValue ~ maxValue 产生count个随机数，中间用逗号分割，用法如RandomID(1,8,3) 可以产生1~8之间的任意三个不重复的随机整数
        /// </summary>
        /// <param name="minValue">区间底</param>
        /// <param name="maxValue">区间顶</param>
        /// <param name="count">个数</param>
        public static string RandomID(int minValue, int maxValue, int count)
        {
            string str = "";
            try
            {
                // The numbers are joined with commas so the result can go straight into an SQL "in
                // (...)" list. Any failure ends the response.
                int[] randInt = GetRandomUnrepeatArray(minValue, maxValue, count);
                string[] strTemp = Array.ConvertAll<int, string>(randInt, IntToString);
                str = string.Join(",", strTemp);
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("随机读取失败" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }


        /// <summary>
        /// 产生一组在min～max区间的整数随机数，没有重复的
        /// </summary>
        ///<param name="minValue">下限</param>
        ///<param name="maxValue">上限</param>
        ///<param name="count">产生数的数量</param>
        private static int[] GetRandomUnrepeatArray(int minValue, int maxValue, int count)
        {
            Random rand = new Random();
            // Example: minValue 1 and maxValue 8 give a range of 8 candidate values, 1 to 8.
            int range = maxValue - minValue + 1;

            //有时会生成相同的随机数，所以做特殊处理
            byte[] rndArray = new byte[range];
            // One random byte per candidate serves as its sort key. Sorting by these keys shuffles
            // the candidates without repeats, even when two bytes are equal.
            rand.NextBytes(rndArray);
            int[] target = new int[range];
            for (int n = 0; n < range; n++)
            {
                target[n] = n + minValue;
            }
            // Array.Sort(keys, items) reorders target in step with rndArray, which gives a random
            // permutation of minValue..maxValue.
            Array.Sort(rndArray, target);
            int[] list = new int[count];
            // count must not exceed the range, otherwise Array.Copy throws. loopReplace stays
            // within this by capping count at maxID.
            Array.Copy(target, list, count);
            return list;
        }

        /// <summary>
        /// Passed to Array.ConvertAll in RandomID as the int-to-string converter.
        /// </summary>
        private static string IntToString(int input)
        {
            return input.ToString();
        }  
        //.......相关信息..............
        private static string f_about(string strHtml, int mInfoID)
        {
            string returnStr = "";
            try
            {
                returnStr = strHtml;
                // Same block matching as f_loop. The current info ID is passed down so the block
                // can exclude it and use its keywords.
                string pattern = @"\{ralnelia:about\(.*?\{\/ralnelia:about\}";
                MatchCollection mSTR = Regex.Matches(returnStr, pattern);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), aboutReplace(mTag.ToString(), mInfoID));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F02" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //编写格式
        //...... 条数,图片属性(是1否2全部0)......
        //{ralnelia:about(10,1)}{/ralnelia:about}
        //{ralnelia:about(10,0)}{/ralnelia:about}
        private static string aboutReplace(string TagStr, int mInfoID)
        {
            string str = "";
            try
            {
                string strWhere = "";
                // Related rows are chosen by the current info's Keywords field.
                string mKeys = (string)Ralnelia_SqlHelper.ExecuteScalar("select [Keywords] from [Ralnelia_Info] where [InfoID]=" + mInfoID + "");
                // Full-width commas are turned into ASCII commas, so keywords separated by either
                // split the same way.
                mKeys = mKeys.Trim().Replace("，", ",");
                if (string.Compare("", mKeys) != 0)
                {
                    string[] mKeysArr = mKeys.Split(',');
                    // Each keyword adds a pair of LIKE tests, on Title or Keywords, all joined
                    // with OR. Example: keywords "a,b" produce "([Title] like '%a%') or
                    // ([Keywords] like '%a%') or ([Title] like '%b%') or ...".
                    for (int i = 0; i < mKeysArr.Length; i++)
                    {
                        if (i == 0)
                            strWhere = strWhere + " ([Title] like '%" + SqlLikeText(mKeysArr[i]) + "%') or ([Keywords] like '%" + SqlLikeText(mKeysArr[i]) + "%') ";
                        else
                            strWhere = strWhere + " or ([Title] like '%" + SqlLikeText(mKeysArr[i]) + "%') or ([Keywords] like '%" + SqlLikeText(mKeysArr[i]) + "%') ";
                    }
                    // The OR chain is wrapped in parentheses so it combines with the other AND
                    // conditions. Empty Keywords add no condition, and recent rows from all type-2
                    // columns are then listed.
                    strWhere = " and ( " + strWhere + " )";
                }
                //取消栏目下的限制
                string mColumnID = GetAColumnID();
                string strTag = "";
                string strHtml = "";
                strTag = TagStr.Substring(TagStr.IndexOf("(") + 1, TagStr.IndexOf(")") - TagStr.IndexOf("(") - 1).Trim();
                string[] strPage = strTag.Split(',');
                int pageSize = Ralnelia_Function.ExportNumber(strPage[0], 5);//条数
                //图
                string wherePic = "";
                if (strPage.Length > 1)
                {
                    int wherePicI = Ralnelia_Function.ExportNumber(strPage[1], 0);
                    if (wherePicI == 1) { wherePic = " and [IsPic]=1 "; }
                    if (wherePicI == 2) { wherePic = " and [IsPic]=0 "; }
                }
                strHtml = TagStr.Substring(TagStr.IndexOf(")") + 2).Replace("{/ralnelia:about}", "");
                // The query excludes the current info, keeps only [IsAudit]=0 rows in ColumnType 2
                // columns, and always sorts newest first. An order argument in the tag is not
                // read.
                SqlDataReader rsLabels = Ralnelia_SqlHelper.ExecuteReader("select top " + pageSize + " * from [Ralnelia_Info] where [IsAudit]=0 and [InfoID]<>" + mInfoID + " and [ColumnID] in (" + mColumnID + ") " + wherePic + strWhere + " order by [PubTime] DESC,[InfoID] DESC");
                while (rsLabels.Read())
                {
                    string tmpS = InfoE(strHtml, System.Convert.ToInt32(rsLabels["InfoID"].ToString()));
                    tmpS = ColumnE(tmpS, System.Convert.ToInt32(rsLabels["ColumnID"].ToString()));
                    str = str + tmpS;
                }
                rsLabels.Close();
                rsLabels.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F02" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }
        //.......栏目列表..............
        private static string f_column(string strHtml, int mColumnID)
        {
            string returnStr = "";
            try
            {
                returnStr = strHtml;
                // Column blocks are matched like loop blocks. The current column ID is passed so
                // each rendered block can mark the active item.
                string pattern = @"\{ralnelia:column\(.*?\{\/ralnelia:column\}";
                MatchCollection mSTR = Regex.Matches(returnStr, pattern);
                foreach (Match mTag in mSTR)
                {
                    returnStr = returnStr.Replace(mTag.ToString(), columnReplace(mTag.ToString(), mColumnID));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //编写格式
        //......栏目ID,当前栏目标记,不显示栏目ID......
        //{ralnelia:column(0,,,)}{/ralnelia:column}
        //{ralnelia:column(-1,/normalLink.aspx?cid={column:id},,)}{/ralnelia:column}
        private static string columnReplace(string TagStr, int mColumnID)
        {
            string str = "";
            try
            {
                // listParentID decides whose children are listed. It starts at 0 (top-level
                // columns) and, when a current column is given, becomes that column's parent, so
                // siblings are listed.
                int listParentID = 0;
                string noColumnID = "0";
                string CurLinkerNo = "";
                if (mColumnID > 0)
                {
                    listParentID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [ParentID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID + "");
                }
                string strTag = "";
                string strHtml = "";
                strTag = TagStr.Substring(TagStr.IndexOf("(") + 1, TagStr.IndexOf(")") - TagStr.IndexOf("(") - 1).Trim();
                if (strTag.Length > 0)
                {
                    string[] strPage = strTag.Split(',');
                    if (strPage.Length >= 1)
                    {
                        // "-1" lists the current column's own children. Any other value is parsed
                        // by ExportNumber with the previous listParentID passed as its second
                        // argument.
                        if (string.Compare(strPage[0], "-1") == 0)
                        {
                            listParentID = mColumnID;
                        }
                        else
                        {
                            listParentID = Ralnelia_Function.ExportNumber(strPage[0], listParentID);
                        }
                    }
                    if (strPage.Length >= 2)
                    {
                        // The second argument is inserted at {column:current} only in the item
                        // whose ID equals the current column, for example a CSS class name.
                        CurLinkerNo = strPage[1];
                    }
                    if (strPage.Length >= 3)
                    {
                        // The third argument lists IDs to exclude, separated by '|', '-' or '、'.
                        // An empty value becomes "0", so the SQL "not in" list is never empty.
                        noColumnID = strPage[2].Replace("|", ",").Replace("-", ",").Replace("、", ",").Trim();
                    }
                    if (string.Compare(noColumnID, "") == 0)
                    {
                        noColumnID = "0";
                    }
                }
                strHtml = TagStr.Substring(TagStr.IndexOf(")") + 2).Replace("{/ralnelia:column}", "");
                int CurColumn = 1;
                // The count uses the same filter as the row query, so the loop can tell which item
                // is last.
                int Lcount = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Column] where  [ParentID]=" + listParentID + " and  ([ColumnID] not in(" + noColumnID + "))");
                SqlDataReader rsLabels = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] where  [ParentID]=" + listParentID + " and  ([ColumnID] not in(" + noColumnID + ")) order by [OrderID],[ColumnID]");
                int i = 0;
                while (rsLabels.Read())
                {
                    i++;
                    //当前类别
                    string tmpS = ColumnE(strHtml, System.Convert.ToInt32(rsLabels["ColumnID"].ToString()));
                    // Each item first gets its column tokens through ColumnE. A column:current
                    // token is then filled only for the active column.
                    if (System.Convert.ToInt32(rsLabels["ColumnID"].ToString()) == mColumnID)
                    {
                        tmpS = tmpS.Replace("{column:current}", CurLinkerNo);
                    }
                    else
                    {
                        tmpS = tmpS.Replace("{column:current}", "");
                    }
                    //上
                    if (i == CurColumn)
                    {
                        // On the first item, fhide blocks are removed and fshow markers are
                        // stripped; later items get the reverse. Example with 3 items: item 1
                        // shows fshow content, and items 2 and 3 show fhide content.
                        tmpS = remove_fhide(tmpS);
                        tmpS = tmpS.Replace("{ralnelia:fshow}", "");
                        tmpS = tmpS.Replace("{/ralnelia:fshow}", "");
                    }
                    else
                    {
                        tmpS = tmpS.Replace("{ralnelia:fhide}", "");
                        tmpS = tmpS.Replace("{/ralnelia:fhide}", "");
                        tmpS = remove_fshow(tmpS);
                    }
                    //下
                    if (i == Lcount)
                    {
                        // The last-item logic mirrors this, using Lcount. With a single item, both
                        // the first and the last rules apply to it.
                        tmpS = remove_lhide(tmpS);
                        tmpS = tmpS.Replace("{ralnelia:lshow}", "");
                        tmpS = tmpS.Replace("{/ralnelia:lshow}", "");
                    }
                    else
                    {
                        tmpS = tmpS.Replace("{ralnelia:lhide}", "");
                        tmpS = tmpS.Replace("{/ralnelia:lhide}", "");
                        tmpS = remove_lshow(tmpS);
                    }
                    //结束
                    str = str + tmpS;
                }
                rsLabels.Close();
                rsLabels.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_F03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }
        #endregion

        #region"生成静态页面(调用方法、删除静态)"

        //生成静态 - 信息
        public static void HtmlInfo(int mInfoID)
        {
            // The caller's ID is kept because 0 marks a publish. A publish also updates column
            // URLs, rebuilds the column list pages and rewrites the sitemap. A non-zero ID only
            // regenerates this one page.
            int mUpdateID = mInfoID;
            if (mInfoID == 0)
            {
                // For a publish, the info with the highest InfoID is rendered.
                mInfoID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [InfoID] from [Ralnelia_Info] order by [InfoID] DESC");
            }
            string strHtml = "";
            string htmlPath = "";
            string visitPath = "";

            SqlDataReader Ralnelia_rsInfos = Ralnelia_SqlHelper.ExecuteReader("Select * from [Ralnelia_Info] where [InfoID]=" + mInfoID);
            if (Ralnelia_rsInfos.Read())
            {
                string mVisitFile = Ralnelia_rsInfos["VisitFile"].ToString();//不能为空
                // An empty VisitFile falls back to the InfoID, so the generated file name is never
                // blank.
                if (string.Compare(mVisitFile, "") == 0)
                {
                    mVisitFile = mInfoID.ToString();
                }
                //栏目
                SqlDataReader rsColumn = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] where [ColumnID]=" + System.Convert.ToInt32(Ralnelia_rsInfos["ColumnID"].ToString()) + "");
                if (rsColumn.Read())
                {
                    // The template comes from the info's column. If the column row is missing, the
                    // template and paths stay empty.
                    strHtml = HtmlRead(rsColumn["InfoTemplate"].ToString());
                    //URL链接（相对网站根路径文件文件夹位置）
                    if (System.Convert.ToInt32(rsColumn["ColumnType"].ToString()) == 2)
                    {
                        visitPath = GetFileUrl(1, rsColumn["ColumnDir"].ToString(), System.Convert.ToDateTime(Ralnelia_rsInfos["AddTime"].ToString()), mVisitFile);
                        htmlPath = GetFilePath(visitPath, 0);
                    }
                    else
                    {
                        // Info in columns not of ColumnType 2 uses the page URL template. On
                        // publish, the column and its parents are pointed at this info's URL.
                        visitPath = GetFileUrl(2, rsColumn["ColumnDir"].ToString(), System.Convert.ToDateTime(Ralnelia_rsInfos["AddTime"].ToString()), mVisitFile);
                        htmlPath = GetFilePath(visitPath, 0);
                        if (mUpdateID == 0)
                        {
                            // The column's VisitUrl is set to this page, and FVisitURL then walks
                            // up through parent columns that link to their first child.
                            Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [VisitUrl]='" + SqlText(visitPath) + "' where [ColumnID]=" + System.Convert.ToInt32(Ralnelia_rsInfos["ColumnID"].ToString()) + "");
                            FVisitURL(System.Convert.ToInt32(Ralnelia_rsInfos["ColumnID"].ToString()), visitPath);
                        }
                    }
                }
                rsColumn.Close();
                rsColumn.Dispose();
                // The URL is saved before any rendering, so loops and prev/next links built later
                // can already read this info's VisitUrl.
                Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Info] set [VisitUrl]='" + SqlText(visitPath) + "' where [InfoID]=" + mInfoID + "");
                // On info pages the counter placeholder is switched to the views_tj form, so InfoE
                // emits the ViewCount script with "&tj=true".
                strHtml = strHtml.Replace("{info:views}", "{info:views_tj}");//去掉计数器
                // Loop, about and column blocks are rendered before the page-level ColumnE and
                // InfoE. Otherwise the {info:...} tokens inside their bodies would be filled with
                // this page's info instead of each row's.
                strHtml = f_loop(strHtml);
                strHtml = f_about(strHtml, mInfoID);
                strHtml = f_column(strHtml, System.Convert.ToInt32(Ralnelia_rsInfos["ColumnID"].ToString()));
                strHtml = SiteE(strHtml);//替换网址（在链接替换之后进行操作）
                strHtml = ColumnE(strHtml, System.Convert.ToInt32(Ralnelia_rsInfos["ColumnID"].ToString()));
                strHtml = InfoE(strHtml, mInfoID);
                strHtml = PNextE(strHtml, mInfoID, System.Convert.ToInt32(Ralnelia_rsInfos["ColumnID"].ToString()));//上页下页

                //生成
                HtmlCreate(strHtml, htmlPath);
                // Only a publish rebuilds the column list pages and the sitemap. Sitemap errors
                // are swallowed, so a failure there does not stop the publish.
                if (mUpdateID == 0)     // 发布
                {
                    HtmlColumn(System.Convert.ToInt32(Ralnelia_rsInfos["ColumnID"].ToString()));
                    //生成XML
                    try
                    {
                        creat_sitemap();
                    }
                    catch
                    {
                    }
                }
            }
            Ralnelia_rsInfos.Close();
            Ralnelia_rsInfos.Dispose();
        }

        //生成静态 - 栏目列表
        public static void HtmlColumn(int mColumnID)
        {
            try
            {
                string strHtml = "";
                // Only columns of ColumnType 2 have list pages. Any other ID does nothing.
                SqlDataReader dbHtml = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] where [ColumnType]=2 and [ColumnID]=" + mColumnID + "");
                if (dbHtml.Read())
                {

                    strHtml = HtmlRead(dbHtml["ColumnTemplate"].ToString());
                    string pageHtml = "";
                    string htmlPath = "";
                    string visitPath = "";

                    //URL链接
                    visitPath = GetFileUrl(3, dbHtml["ColumnDir"].ToString(), DateTime.Now, "");
                    // Parent columns that redirect to their first child are updated before the
                    // pages are written.
                    FVisitURL(mColumnID, visitPath);

                    // Only the first {ralnelia:list} block is paginated. A template without one
                    // writes no file, but the column's VisitURL is still updated.
                    string match = "\\{ralnelia:list\\(.*?\\{\\/ralnelia:list\\}";
                    MatchCollection mSTR = Regex.Matches(strHtml, match);
                    if (mSTR.Count > 0)
                    {
                        string message = mSTR[0].ToString();
                        // The page count comes from the list tag's page size and the number of
                        // rows with [IsAudit]=0. It is at least 1, so an empty column still gets
                        // an index page.
                        int PageCount = GetPageNum(message, mColumnID);
                        for (int i = 0; i < PageCount; i++)
                        {
                            // Page 1 maps to index.html and page N to index_N.html.
                            htmlPath = GetFilePath(visitPath, i + 1);//完整文件路径
                            pageHtml = strHtml;
                            pageHtml = pageHtml.Replace(message, pageList(message, mColumnID, i + 1));//list
                            // The pager receives the directory of the current file, with its
                            // trailing slash, and builds sibling links from it.
                            pageHtml = pageHtml.Replace("{ralnelia:page}", HtmlPage(htmlPath.Substring(0, htmlPath.LastIndexOf("/") + 1), PageCount, i + 1));//翻页
                            pageHtml = f_loop(pageHtml);
                            pageHtml = f_column(pageHtml, mColumnID);//遍历栏目
                            pageHtml = SiteE(pageHtml);//替换网址
                            pageHtml = ColumnE(pageHtml, mColumnID);
                            HtmlCreate(pageHtml, htmlPath);//生成静态
                        }
                    }
                    // The column keeps its list URL (the directory form from the column template),
                    // which is the URL used by ColumnE and the sitemap.
                    Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [VisitURL]='" + SqlText(visitPath) + "' where [ColumnID]=" + mColumnID + "");
                }
                dbHtml.Close();
                dbHtml.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_D02" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// Renders one page of a list block. TagStr holds the whole block, and currentPage starts
        /// at 1.
        /// </summary>
        private static string pageList(string TagStr, int mColumnID, int currentPage)
        {
            string str = "";
            try
            {
                string strTag = "";
                string strHtml = "";
                strTag = TagStr.Substring(TagStr.IndexOf("(") + 1, TagStr.IndexOf(")") - TagStr.IndexOf("(") - 1).Trim();
                string[] strPage = strTag.Split(',');
                // Unlike loopReplace, the size is converted with Convert.ToInt32, so a non-numeric
                // size throws and ends the response with Htm_D02.2.
                int pageSize = System.Convert.ToInt32(strPage[0]);//条数
                //图
                string wherePic = "";
                if (strPage.Length > 1)
                {
                    int wherePicI = Ralnelia_Function.ExportNumber(strPage[1], 0);
                    if (wherePicI == 1) { wherePic = " and [IsPic]=1 "; }
                    if (wherePicI == 2) { wherePic = " and [IsPic]=0 "; }
                }
                //排序
                string orderBY = "[PubTime] DESC,[InfoID] DESC";
                if (strPage.Length > 2)
                {
                    int orderBYI = Ralnelia_Function.ExportNumber(strPage[2], 0);
                    if (orderBYI == 1) { orderBY = "[IsElite] DESC,[PubTime] DESC,[InfoID] DESC"; }
                    if (orderBYI == 2) { orderBY = "[ViewCount] DESC,[PubTime] DESC,[InfoID] DESC"; }
                }

                strHtml = TagStr.Substring(TagStr.IndexOf(")") + 2).Replace("{/ralnelia:list}", "");
                //sql
                string sSQL = "SELECT TOP " + pageSize + " * FROM [Ralnelia_Info] WHERE [IsAudit]=0 and [ColumnID]=" + mColumnID + wherePic + " and ([InfoID] NOT IN (SELECT TOP " + pageSize * (currentPage - 1) + " [InfoID] FROM [Ralnelia_Info] where [IsAudit]=0 and [ColumnID]=" + mColumnID + wherePic + "  ORDER BY " + orderBY + ")) ORDER BY " + orderBY + "";
                SqlDataReader rsLabels = Ralnelia_SqlHelper.ExecuteReader(sSQL);
                while (rsLabels.Read())
                {
                    string tmpS = InfoE(strHtml, System.Convert.ToInt32(rsLabels["InfoID"].ToString()));
                    tmpS = ColumnE(tmpS, System.Convert.ToInt32(rsLabels["ColumnID"].ToString()));
                    str = str + tmpS;
                }
                rsLabels.Close();
                rsLabels.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_D02.2" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }

        /// <summary>
        /// Computes how many list pages a column needs.
        /// </summary>
        private static int GetPageNum(string TagStr, int mColumnID)
        {
            int pageRst = 1;
            try
            {
                string TLabels = "";
                TLabels = TagStr.Substring(TagStr.IndexOf("(") + 1, TagStr.IndexOf(")") - TagStr.IndexOf("(") - 1);
                string[] strPage = TLabels.Split(',');
                int pageSize = Convert.ToInt32(strPage[0]);//条数
                //图
                string wherePic = "";
                if (strPage.Length > 1)
                {
                    int wherePicI = Ralnelia_Function.ExportNumber(strPage[1], 0);
                    if (wherePicI == 1) { wherePic = " and [IsPic]=1 "; }
                    if (wherePicI == 2) { wherePic = " and [IsPic]=0 "; }
                }
                // This is ceiling division with a minimum of 1: 25 rows at size 10 gives (25+9)/10
                // = 3, and 0 rows gives 1. A parse failure or a size of 0 falls to the catch,
                // which returns 1.
                pageRst = Math.Max(1, ((int)Ralnelia_SqlHelper.ExecuteScalar("SELECT count(*) FROM [Ralnelia_Info] WHERE [IsAudit]=0 and [ColumnID]=" + mColumnID + wherePic + "") + pageSize - 1) / pageSize);//无信息时也生成一页
            }
            catch
            {
            }
            return pageRst;
        }

        //生成静态 - 首页
        public static void HtmlIndex()
        {
            try
            {
                string strHtml = "";
                string htmlPath = "";

                // The home page template path comes from the config. The output always goes to
                // /index.html.
                strHtml = HtmlRead(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.IndexTemplate"));
                htmlPath = "/" + "index.html";


                strHtml = f_loop(strHtml);
                // Column ID 0 makes column blocks list top-level columns. No page-level ColumnE or
                // InfoE runs here, and errors are swallowed silently.
                strHtml = f_column(strHtml, 0);
                strHtml = SiteE(strHtml);

                HtmlCreate(strHtml, htmlPath);

            }
            catch
            {
            }
        }

        //生成静态 - 全部
        public static void gHtmlAll(string returnURL)
        {
            try
            {
                //进度条初始化
                Ralnelia_ProgressBar.beginProgress();
                int ProNum = 0;
                // The total is clamped to at least 1, so the percentage arithmetic never divides
                // by zero.
                int ProSum = (int)Ralnelia_SqlHelper.ExecuteScalar("select count(*) from [Ralnelia_Info]");
                if (ProSum < 1)
                {
                    ProSum = 1;
                }
                // Progress is an integer percentage. Info pages cover 0 to 80, for example the
                // 25th of 50 infos shows 40, and later stages report 90 and 99.
                Ralnelia_ProgressBar.setProgress(Convert.ToString(ProNum * 100 / ProSum), "正在清空垃圾文件");
                //删除全部静态文件
                try
                {
                    // Only the root index files are deleted here. Info and column files are
                    // overwritten as they are regenerated.
                    AllHtmlDelete();
                }
                catch
                {
                }
                //生成信息
                SqlDataReader rsInfo = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Info]");
                while (rsInfo.Read())
                {
                    ProNum = ProNum + 1;
                    // ProNum * 80 / ProSum reaches 80 once every counted info has been processed.
                    Ralnelia_ProgressBar.setProgress(Convert.ToString(ProNum * 80 / ProSum), "正在生成：&nbsp;" + rsInfo["VisitURL"].ToString());
                    try
                    {
                        // Each info is regenerated with its own non-zero ID, so the publish-only
                        // side effects do not run. One failing info is skipped without stopping
                        // the batch.
                        HtmlInfo(Convert.ToInt32(rsInfo["InfoID"].ToString()));
                    }
                    catch
                    {
                    }
                }
                rsInfo.Close();
                rsInfo.Dispose();
                //生成列表
                Ralnelia_ProgressBar.setProgress(Convert.ToString(ProNum * 90 / ProSum), "正在创建栏目列表");
                try
                {
                    gHtmlColumn();
                }
                catch
                {
                }
                Ralnelia_ProgressBar.setProgress(Convert.ToString(ProNum * 99 / ProSum), "正在创建首页");
                try
                {
                    HtmlIndex();
                }
                catch
                {
                }
                // Hands the return URL to the progress bar once generation ends.
                Ralnelia_ProgressBar.finishProgress(returnURL);
            }
            catch
            {
            }
        }

        //总生成栏目列表
        private static void gHtmlColumn()
        {
            try
            {
                // Rebuilds the list pages of every ColumnType 2 column. A failure in one column is
                // swallowed so the rest still run.
                SqlDataReader dbHtml = Ralnelia_SqlHelper.ExecuteReader("select [ColumnID] from [Ralnelia_Column] where [ColumnType]=2");
                while (dbHtml.Read())
                {
                    try
                    {
                        HtmlColumn(System.Convert.ToInt32(dbHtml["ColumnID"].ToString()));
                    }
                    catch
                    {
                    }
                }
                dbHtml.Close();
                dbHtml.Dispose();

            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_G02" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }
        //取得列表(1启用2停用)
        private static string GetAColumnID()
        {
            string Rst = "";
            try
            {
                SqlDataReader dbHtml = Ralnelia_SqlHelper.ExecuteReader("select [ColumnID] from [Ralnelia_Column] where [ColumnType]=2");
                while (dbHtml.Read())
                {
                    Rst = Rst + dbHtml["ColumnID"].ToString() + ",";
                }
                dbHtml.Close();
                dbHtml.Dispose();
                // Drops the trailing comma: "3,5," becomes "3,5". With no matching columns, Length
                // - 1 is -1, so Substring throws and the catch ends the response with Htm_T01.
                Rst = Rst.Substring(0, Rst.Length - 1);
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_T01" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return Rst;
        }
        //生成翻页代码
        private static string HtmlPage(string PageURL, int PageCount, int CurrentPage)
        {
            string str = "";
            try
            {
                string strRe = "";

                // M is the number of page links shown on each side of the current page. The window
                // is normally 2M+1 = 11 pages wide.
                int M = 5;
                int M0 = 0;
                int M1 = 0;
                //下面代码主要用来求出中间页开始页码+结束页码
                M0 = CurrentPage - M;
                M1 = CurrentPage + M;
                if (CurrentPage > (M + 1))
                {
                    M0 = CurrentPage - M;
                }
                // Near the end, the window is shifted left to keep its width. With 20 pages on
                // page 18, M0 goes from 13 to 10, and pages 10 to 20 are shown.
                if ((PageCount - CurrentPage) < M)
                {
                    M0 = M0 - (M - (PageCount - CurrentPage));
                }
                if (M0 < 1)
                {
                    M0 = 1;
                }
                if (CurrentPage < (M + 1))
                {
                    M1 = 2 * M + 1;
                }
                // Near the start, the window is extended to 2M+1. On page 3 of 20, M1 becomes 11,
                // so pages 1 to 11 are shown; both ends are clamped to 1..PageCount.
                if (M1 > PageCount)
                {
                    M1 = PageCount;
                }
                //下面代码主要用来组合换页链接 - 上一页
                if (CurrentPage > 1)
                {
                    // Page 1 is index.html, not index_1.html, so the previous link from page 2
                    // needs its own case. This matches GetFilePath.
                    if (CurrentPage == 2)
                    {
                        strRe = strRe + "<a href=\"" + PageURL + "index.html\">上一页</a>";
                    }
                    else
                    {
                        strRe = strRe + "<a href=\"" + PageURL + "index_" + (CurrentPage - 1) + ".html\">上一页</a>";
                    }
                }
                else
                {
                    strRe = strRe + "<font>上一页</font>";
                }
                //中间页
                for (int i = M0; i < (M1 + 1); i++)
                {
                    // The current page is shown as a span rather than a link. The same index.html
                    // rule applies to page 1.
                    if (i == 1)
                    {
                        if (i == CurrentPage)
                        {
                            strRe = strRe + "<span>" + i.ToString() + "</span>";
                        }
                        else
                        {
                            strRe = strRe + "<a href=\"" + PageURL + "index.html\">" + i.ToString() + "</a>";
                        }
                    }
                    else
                    {
                        if (i == CurrentPage)
                        {
                            strRe = strRe + "<span>" + i.ToString() + "</span>";
                        }
                        else
                        {
                            strRe = strRe + "<a href=\"" + PageURL + "index_" + i.ToString() + ".html\">" + i.ToString() + "</a>";
                        }
                    }
                }
                //下一页
                if (CurrentPage < PageCount)
                {
                    strRe = strRe + "<a href=\"" + PageURL + "index_" + (CurrentPage + 1) + ".html\">下一页</a>";
                }
                else
                {
                    strRe = strRe + "<font>下一页</font>";
                }
                str = strRe;
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_T02" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }

        //向上父级递归
        private static void FVisitURL(int mColumnID, string mVisitURL)
        {
            try
            {
                // Walks up the column tree. A parent of ColumnType 1 whose first child (by
                // OrderID, then ColumnID) is this column takes over this URL.
                int mParentID = (int)Ralnelia_SqlHelper.ExecuteScalar("select [ParentID] from [Ralnelia_Column] where [ColumnID]=" + mColumnID + "");
                if (mParentID > 0)
                {
                    //判断是不是左侧第一个栏目
                    int firstColumnID = (int)Ralnelia_SqlHelper.ExecuteScalar("select top 1 [ColumnID] from [Ralnelia_Column] where [ParentID]=" + mParentID + " order by [OrderID],[ColumnID]");
                    // Only the first child updates its parent, so publishing into any other child
                    // leaves the parent's link alone.
                    if (firstColumnID == mColumnID)
                    {
                        int colType = (int)Ralnelia_SqlHelper.ExecuteScalar("select [ColumnType] from [Ralnelia_Column] where [ColumnID]=" + mParentID + "");
                        int colDepth = (int)Ralnelia_SqlHelper.ExecuteScalar("select [Depth] from [Ralnelia_Column] where [ColumnID]=" + mParentID + "");
                        // Only ColumnType 1 parents are updated. Recursion continues while the
                        // parent's Depth is above 0, so a top-level parent ends the walk. Example:
                        // top-level A has first child B; publishing into B sets A's URL and stops.
                        if (colType == 1)
                        {
                            Ralnelia_SqlHelper.ExecuteNonQuery("update [Ralnelia_Column] set [VisitURL]='" + SqlText(mVisitURL) + "' where [ColumnID]=" + mParentID + "");
                            //向上递归
                            if (colDepth > 0)
                            {
                                FVisitURL(mParentID, mVisitURL);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_T03" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }

        //清空全部static
        private static void AllHtmlDelete()
        {
            try
            {
                // Removes the three possible home page files from the site root. Other generated
                // files are left in place.
                Ralnelia_Function.FileDelete("/index.htm");
                Ralnelia_Function.FileDelete("/index.html");
                Ralnelia_Function.FileDelete("/index.shtml");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Htm_T04" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }
        #endregion

        #region"信息搜索"

        //替换{info}
        private static string SearchInfo(string strHtml, string mKeys, int mInfoID)
        {
            try
            {
                // The search version of InfoE. It covers fewer tokens and highlights the keyword
                // in title, intro and keywords.
                SqlDataReader rsInfo = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Info] where [InfoID]=" + mInfoID + "");
                if (rsInfo.Read())
                {
                    strHtml = strHtml.Replace("{info:id}", rsInfo["InfoID"].ToString());
                    // Highlighting runs after OutputText, so the keyword is matched against the
                    // processed text.
                    strHtml = strHtml.Replace("{info:title}", SearchRed(Ralnelia_Function.OutputText(rsInfo["Title"].ToString()), mKeys));
                    strHtml = strHtml.Replace("{info:pic}", rsInfo["InfoPic"].ToString());
                    strHtml = strHtml.Replace("{info:intro}", SearchRed(Ralnelia_Function.OutputText(rsInfo["Intro"].ToString()), mKeys));
                    strHtml = strHtml.Replace("{info:author}", Ralnelia_Function.OutputText(rsInfo["Author"].ToString()));
                    strHtml = strHtml.Replace("{info:copyfrom}", Ralnelia_Function.OutputText(rsInfo["CopyFrom"].ToString()));
                    strHtml = strHtml.Replace("{info:time}", Convert.ToDateTime(rsInfo["PubTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
                    strHtml = strHtml.Replace("{info:date}", Convert.ToDateTime(rsInfo["PubTime"].ToString()).ToString("yyyy-MM-dd"));
                    strHtml = strHtml.Replace("{info:keywords}", SearchRed(Ralnelia_Function.OutputText(rsInfo["Keywords"].ToString()), mKeys));
                    strHtml = strHtml.Replace("{info:description}", Ralnelia_Function.OutputText(rsInfo["Description"].ToString()));
                    strHtml = strHtml.Replace("{info:link}", rsInfo["VisitURL"].ToString());
                    //自截取
                    strHtml = SearchInfoTitle(strHtml, Ralnelia_Function.OutputText(rsInfo["Title"].ToString()), mKeys);
                    //摘要
                    strHtml = SearchInfoIntro(strHtml, Ralnelia_Function.OutputText(rsInfo["Intro"].ToString()), mKeys);
                    //浏览计数
                    strHtml = strHtml.Replace("{info:views}", "<script type=\"text/javascript\" src=\"/common/ViewCount.aspx?ID=" + rsInfo["InfoID"].ToString() + "\"></script>");
                }
                rsInfo.Close();
                rsInfo.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("S01.1" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return strHtml;
        }

        //信息-标题截取
        private static string SearchInfoTitle(string returnStr, string mTitle, string mKeys)
        {
            try
            {
                string matchRST = @"\{info:title\(.*?\)\}";//读取全部

                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    // The same 12-character offset as InfoTitleE. The title is cut before
                    // highlighting, so a keyword split by the cut is not marked.
                    string mTitle2 = Ralnelia_Function.stringCut(mTitle, Convert.ToInt32((mTag.ToString().Substring(mTag.ToString().IndexOf("(") + 1, mTag.ToString().IndexOf(")") - 12)).Trim()));
                    returnStr = returnStr.Replace(mTag.ToString(), SearchRed(mTitle2, mKeys));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("S01.2" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }
        //信息-简介截取
        private static string SearchInfoIntro(string returnStr, string mIntro, string mKeys)
        {
            try
            {
                string matchRST = @"\{info:intro\(.*?\)\}";//读取全部

                MatchCollection mSTR = Regex.Matches(returnStr, matchRST);
                foreach (Match mTag in mSTR)
                {
                    // Same pattern as InfoIntroE, with highlighting applied to the cut intro.
                    string mIntro2 = Ralnelia_Function.stringCut(mIntro, Convert.ToInt32((mTag.ToString().Substring(mTag.ToString().IndexOf("(") + 1, mTag.ToString().IndexOf(")") - 12)).Trim()));
                    returnStr = returnStr.Replace(mTag.ToString(), SearchRed(mIntro2, mKeys));
                }
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("S01.3" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return returnStr;
        }

        /// <summary>
        /// Wraps each exact, case-sensitive occurrence of the keyword in a red font tag.
        /// </summary>
        public static string SearchRed(string outStr, string mKeys)
        {
            try
            {
                // The keyword gets the same OutputText step as the text, so both sides match in
                // the same form.
                outStr = outStr.Replace(Ralnelia_Function.OutputText(mKeys), "<font color=\"#FF0000\">" + Ralnelia_Function.OutputText(mKeys) + "</font>");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("S01.4" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return outStr;
        }

        //生成翻页代码
        private static string SearchPage(string SiteURL, int PageCount, int CurrentPage)
        {
            string str = "";
            try
            {
                string strRe = "";
                int M = 5;
                int M0 = 0;
                int M1 = 0;
                //下面代码主要用来求出中间页开始页码+结束页码
                M0 = CurrentPage - M;
                M1 = CurrentPage + M;
                if (CurrentPage > (M + 1))
                {
                    M0 = CurrentPage - M;
                }
                if ((PageCount - CurrentPage) < M)
                {
                    M0 = M0 - (M - (PageCount - CurrentPage));
                }
                if (M0 < 1)
                {
                    M0 = 1;
                }
                if (CurrentPage < (M + 1))
                {
                    M1 = 2 * M + 1;
                }
                if (M1 > PageCount)
                {
                    M1 = PageCount;
                }
                //下面代码主要用来组合换页链接 - 上一页
                if (CurrentPage > 1)
                {
                    // SiteURL already ends in "?keyword=...&", so appending "page=N" completes the
                    // query string. The window arithmetic is the same as in HtmlPage.
                    strRe = strRe + "<a href=\"" + SiteURL + "page=" + (CurrentPage - 1) + "\">上一页</a>";
                }
                else
                {
                    strRe = strRe + "<font>上一页</font>";
                }
                //中间页
                for (int i = M0; i < (M1 + 1); i++)
                {
                    if (i == CurrentPage)
                    {
                        strRe = strRe + "<span>" + i.ToString() + "</span>&nbsp;";
                    }
                    else
                    {
                        strRe = strRe + "<a href=\"" + SiteURL + "page=" + i.ToString() + "\">" + i.ToString() + "</a>&nbsp;";
                    }
                }
                //下一页
                if (CurrentPage < PageCount)
                {
                    strRe = strRe + "<a href=\"" + SiteURL + "page=" + (CurrentPage + 1) + "\">下一页</a>";
                }
                else
                {
                    strRe = strRe + "<font>下一页</font>";
                }
                str = strRe;
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("S02" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }
        //Search(2,1)
        public static string Search(string mKeys, int currentPage)
        {
            string str = "";
            try
            {

                // The search page is built on each request and returned as a string, not written
                // to disk.
                string strHtml = HtmlRead(Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SearchTemplate"));
                string matchRST = @"\{ralnelia:list\(.*?\{\/ralnelia:list\}";//读取全部
                MatchCollection mSTR = Regex.Matches(strHtml, matchRST);
                if (mSTR.Count > 0)
                {
                    string tmpS = mSTR[0].ToString();
                    // The page count is taken before the list is rendered. Zero hits give 0 pages,
                    // so the pager shows only its two inactive labels.
                    int PageNum = SearchPageNum(tmpS, mKeys);
                    // The keyword is HTML-encoded for display, while list rows highlight it via
                    // SearchRed.
                    strHtml = strHtml.Replace("{search:keyword}", HttpUtility.HtmlEncode(mKeys));
                    strHtml = strHtml.Replace("{search:result}", SearchCountNum(mKeys).ToString());
                    strHtml = strHtml.Replace(tmpS, searchReplace(tmpS, mKeys, currentPage));
                    strHtml = f_loop(strHtml);
                    strHtml = f_column(strHtml, 0);
                    strHtml = SiteE(strHtml);
                    // The pager is filled after SiteE, so its links are not put through the path
                    // rewriting.
                    strHtml = strHtml.Replace("{ralnelia:page}", SearchPage("Search.aspx?keyword=" + HttpUtility.UrlEncode(mKeys) + "&", PageNum, currentPage));
                    str = str + strHtml;
                }
                // Search output never goes through HtmlCreate, so the newline markers are restored
                // here. The compression setting does not apply.
                str = str.Replace("【■▲■】", "\n");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Search_B01.1" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }

        //编写格式
        //{ralnelia:list(12,1,1,0)}{/ralnelia:list}
        private static string searchReplace(string Tag, string mKeys, int currentPage)
        {
            string str = "";
            try
            {
                string strTag = "";
                string strHtml = "";
                // Uses the same argument layout as the list tag: size, picture filter, order. A
                // fourth argument is ignored here.
                strTag = Tag.Substring(Tag.IndexOf("(") + 1, Tag.IndexOf(")") - Tag.IndexOf("(") - 1).Trim();
                strHtml = Tag.Substring(Tag.IndexOf(")") + 2).Replace("{/ralnelia:list}", "");
                string[] strPage = strTag.Split(',');
                int pageSize = System.Convert.ToInt32(strPage[0]);//条数
                //图
                string wherePic = "";
                if (strPage.Length > 1)
                {
                    int wherePicI = Ralnelia_Function.ExportNumber(strPage[1], 0);
                    if (wherePicI == 1) { wherePic = " and [IsPic]=1 "; }
                    if (wherePicI == 2) { wherePic = " and [IsPic]=0 "; }
                }
                //排序
                string orderBY = "[PubTime] DESC,[InfoID] DESC";
                if (strPage.Length > 2)
                {
                    int orderBYI = Ralnelia_Function.ExportNumber(strPage[2], 0);
                    if (orderBYI == 1) { orderBY = "[IsElite] DESC,[PubTime] DESC,[InfoID] DESC"; }
                    if (orderBYI == 2) { orderBY = "[ViewCount] DESC,[PubTime] DESC,[InfoID] DESC"; }
                }
                //sql
                string sKeys = SqlLikeText(mKeys);
                // A hit is an audited row whose Title, Intro or Keywords contains the escaped
                // keyword. Earlier pages are skipped with the same NOT IN (TOP n) pattern as
                // pageList, so the filters must match in both halves.
                string sSQL = "select top " + pageSize + " * from [Ralnelia_Info] where (([IsAudit]=0 and [Title] like '%" + sKeys + "%') or ([IsAudit]=0 and [Intro] like '%" + sKeys + "%') or ([IsAudit]=0 and [Keywords] like '%" + sKeys + "%')) " + wherePic + " and ([InfoID] not in  (select TOP " + pageSize * (currentPage - 1) + " [InfoID] from [Ralnelia_Info] where (([IsAudit]=0 and [Title] like '%" + sKeys + "%') or ([IsAudit]=0 and [Intro] like '%" + sKeys + "%') or ([IsAudit]=0 and [Keywords] like '%" + sKeys + "%')) " + wherePic + " order by " + orderBY + "))  order by  " + orderBY + "";
                SqlDataReader rsLabels = Ralnelia_SqlHelper.ExecuteReader(sSQL);
                while (rsLabels.Read())
                {
                    string tmpS = SearchInfo(strHtml, mKeys, System.Convert.ToInt32(rsLabels["InfoID"].ToString()));
                    tmpS = ColumnE(tmpS, System.Convert.ToInt32(rsLabels["ColumnID"].ToString()));
                    str = str + tmpS;
                }
                rsLabels.Close();
                rsLabels.Dispose();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("Search_B02.2" + ex.Message);
                HttpContext.Current.Response.End();
            }
            return str;
        }
        //计算页数
        private static int SearchPageNum(string TagStr, string mKeys)
        {
            int pageRst = 1;
            try
            {
                string TLabels = "";
                TLabels = TagStr.Substring(TagStr.IndexOf("(") + 1, TagStr.IndexOf(")") - TagStr.IndexOf("(") - 1);
                string[] strPage = TLabels.Split(',');
                int pageSize = Convert.ToInt32(strPage[0]);//条数
                // Ceiling division without a minimum: 25 hits at size 10 give 3 pages, and 0 hits
                // give 0. A parse failure keeps the default of 1.
                pageRst = (SearchCountNum(mKeys) + pageSize - 1) / pageSize;
            }
            catch
            {
            }
            return pageRst;
        }
        //总页数
        private static int SearchCountNum(string mKeys)
        {
            // Counts hits using the same three LIKE conditions as searchReplace. If the query
            // fails, 1 is returned.
            int pageRst = 1;
            try
            {
                string sKeys = SqlLikeText(mKeys);
                pageRst = (int)Ralnelia_SqlHelper.ExecuteScalar("SELECT count(*) FROM [Ralnelia_Info] where ([IsAudit]=0 and [Title] like '%" + sKeys + "%') or ([IsAudit]=0 and [Intro] like '%" + sKeys + "%') or ([IsAudit]=0 and [Keywords] like '%" + sKeys + "%') ");
            }
            catch
            {
            }
            return pageRst;
        }
        #endregion

        #region"XML更新"
        //创建 -- 地图
        private static void creat_sitemap()
        {
            try
            {
                // The site URL from the config is prefixed to each stored root-relative VisitUrl
                // to form absolute locations.
                string strXML = Ralnelia_Function.XMLRead("/xml/webconfig.config", "configuration.SiteUrl");
                string strHtml = "";
                strHtml = strHtml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
                strHtml = strHtml + "<urlset>\r\n";
                strHtml = strHtml + "<url>\r\n";
                strHtml = strHtml + "<loc>" + strXML + "/</loc>\r\n";
                strHtml = strHtml + "</url>\r\n";
                //读取栏目
                SqlDataReader rsLink = Ralnelia_SqlHelper.ExecuteReader("select * from [Ralnelia_Column] where [ColumnType]=2 order by [OrderID],[ColumnID]");
                while (rsLink.Read())
                {
                    strHtml = strHtml + "<url>\r\n";
                    strHtml = strHtml + "<loc>" + strXML + rsLink["VisitUrl"].ToString() + "</loc>\r\n";
                    strHtml = strHtml + "</url>\r\n";
                }
                rsLink.Close();
                rsLink.Dispose();
                //读取信息
                SqlDataReader rsLink0 = Ralnelia_SqlHelper.ExecuteReader("select top 33333 [InfoID],[VisitUrl] from [Ralnelia_Info] order by [InfoID] DESC");
                while (rsLink0.Read())
                {
                    strHtml = strHtml + "<url>\r\n";
                    strHtml = strHtml + "<loc>" + strXML + rsLink0["VisitUrl"].ToString() + "</loc>\r\n";
                    strHtml = strHtml + "</url>\r\n";
                }
                rsLink0.Close();
                rsLink0.Dispose();

                strHtml = strHtml + "</urlset>";

                // Written through HtmlCreate, so the compression setting also applies to the
                // sitemap. Any error is swallowed, and no sitemap is written for that call.
                HtmlCreate(strHtml, "/sitemap.xml");
            }
            catch
            {

            }
        }
        //外链词库
        public static void creat_alinks()
        {
            try
            {
                string strXML = "";
                // Reads every row of Ralnelia_ALinks and joins the OutputText-processed LinkName
                // values with '|'.
                SqlDataReader rsLink = Ralnelia_SqlHelper.ExecuteReader("SELECT * FROM [Ralnelia_ALinks]");
                while (rsLink.Read())
                {
                    strXML = strXML + (Ralnelia_Function.OutputText(rsLink["LinkName"].ToString())) + "|";
                }
                rsLink.Close();
                rsLink.Dispose();
                // Removes the trailing separator, so "a|b|" is written as "a|b". An empty table
                // writes an empty file.
                strXML = strXML.TrimEnd('|');
                HtmlCreate(strXML, "/xml/alinks.config");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Response.Write("外链词库" + "<br/>" + ex.Message);
                HttpContext.Current.Response.End();
            }
        }
        #endregion
    }

}
