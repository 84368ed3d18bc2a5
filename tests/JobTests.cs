/*
 * Drives the site's admin and public pages the way a browser does, with one fact per job: signing
 * in and out, the serial check, changing the password, columns, articles, view counts, single
 * pages, external links, labels, templates, and the tag and keyword lists. All tests in the class
 * share one Site fixture. Each test builds its own data under names from Unique so that earlier
 * runs and other tests do not clash. The static helpers AddColumn, ColumnId and AddArticle post
 * the admin forms and read ids back from the listing pages. Results are checked in the returned
 * HTML, in generated pages fetched over HTTP, and in files reached through Site.SiteFile.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Ralnelia.Tests;

/// <summary>One test a job, through the pages as a browser uses them.</summary>
public class JobTests : IClassFixture<Site>
{
    /// <summary>
    /// xUnit creates this fixture once for the class and hands the same instance to every test, so
    /// anything a test changes on the site stays for the tests that follow.
    /// </summary>
    readonly Site site;
    /// <summary>
    /// xUnit builds a new JobTests for each test, so each test starts with its own browser that is
    /// already signed in.
    /// </summary>
    readonly Browser browser;

    public JobTests(Site site)
    {
        this.site = site;
        browser = new Browser(site);
        browser.SignIn();
    }

    /// <summary>
    /// Takes the first 8 of the 32 hex digits of a Guid in "N" format and puts a "t" in front,
    /// giving a 9-character name such as "t3f9a1c07". The name starts with a letter and holds no
    /// regex metacharacters, so it works as a column name, a directory, a file name and a regex
    /// fragment.
    /// </summary>
    internal static string Unique() => "t" + Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// The name is used as both the display name and the directory, so the column's pages appear
    /// under "/" + name + "/". The parent defaults to 0, which makes a top-level column. The id is
    /// not in the success response, so after asserting success the helper looks it up in the column
    /// list.
    /// </summary>
    internal static string AddColumn(Browser browser, string name, int type = 2, int parent = 0, string template = "/Template/ralnelia_list.html")
    {
        string page = browser.Post("/admin/Info/ColumnAdd.aspx", new()
        {
            ["ColumnType"] = type.ToString(), ["ParentID"] = parent.ToString(), ["ColumnName"] = name, ["ColumnDir"] = name,
            ["ColumnTemplate"] = template, ["InfoTemplate"] = "/Template/ralnelia_end.html", ["Keywords"] = "", ["Description"] = ""
        });
        Assert.Contains("操作成功", page);
        return ColumnId(browser, name);
    }

    /// <summary>
    /// Matches the name followed by "&amp;nbsp;(digits)" in the column list and returns those
    /// digits. A failed match gives an empty Groups[1].Value, so the result is "" when no column
    /// has that name; the delete test relies on this. The name goes into the pattern unescaped, and
    /// only the first matching row counts.
    /// </summary>
    internal static string ColumnId(Browser browser, string name) =>
        Regex.Match(browser.Get("/admin/Info/ColumnShow.aspx"), name + "&nbsp;\\((\\d+)\\)").Groups[1].Value;

    /// <summary>
    /// VisitFile takes the alias, which later tests find as the file name of the article page. The
    /// font colour, author, source and publish time are fixed. When picture is null the upload
    /// field is passed as null. The response page is returned without any assertion, so callers
    /// check the message themselves.
    /// </summary>
    internal static string AddArticle(Browser browser, string columnId, string title, string content, string alias = "", byte[] picture = null, string pictureName = "picture.png") =>
        browser.Post("/admin/Info/InfoAdd.aspx?ColumnID=" + columnId, new()
        {
            ["Title"] = title, ["iFontColor"] = "#ff0000", ["VisitFile"] = alias, ["Content"] = content, ["Intro"] = "", ["Keywords"] = "",
            ["Description"] = "", ["Author"] = "作者", ["CopyFrom"] = "来源", ["PubTime"] = "2026-12-01 10:00:00"
        }, "FileUpload1", picture, pictureName);

    [Fact]
    public void SignInLandsOnTheMainFrame()
    {
        // Uses a separate browser so that this sign-in is independent of the one made in the
        // constructor.
        var fresh = new Browser(site);
        fresh.SignIn();
        // After sign-in the URL must end in main.aspx with an id of exactly 32 uppercase hex
        // digits.
        Assert.Matches("/admin/main\\.aspx\\?id=[0-9A-F]{32}$", fresh.Url);
    }

    [Fact]
    public void MainFrameShowsTheAdminAndTheMenu()
    {
        string page = browser.Get(browser.Url);
        Assert.Contains("<strong>admin@example.com</strong>", page);
        // Each menu entry must appear as a murl(this,'...') call in the main frame.
        foreach (string item in new[] { "Info/InfoIndex.aspx", "Info/ColumnShow.aspx", "Info/TemplateShow.aspx", "Info/LabelShow.aspx", "Info/ALinkShow.aspx", "System/SText.aspx?act=tags", "System/SText.aspx?act=words" })
        {
            Assert.Contains("murl(this,'" + item + "')", page);
        }
    }

    [Fact]
    public void ConsoleHomeShowsTheProgram()
    {
        Assert.Contains("当前版本：", browser.Get("/admin/mainHome.aspx"));
    }

    [Fact]
    public void SignOutClosesTheAdminPages()
    {
        var fresh = new Browser(site);
        fresh.SignIn();
        // The reopened browser is refused on both the main frame and a plain admin page, while
        // fresh keeps its access. The refusal comes from how fresh was signed in, not from the URL
        // alone.
        var reopened = fresh.Reopen();
        Assert.Contains("alert(\"security error\")", reopened.Get(fresh.Url));
        Assert.Contains("security error", reopened.Get("/admin/Info/ColumnShow.aspx"));
        Assert.Contains("栏目管理", fresh.Get("/admin/Info/ColumnShow.aspx"));
        // Quitting must send fresh back to Default.aspx and close the admin pages to it as well.
        fresh.Get("/admin/mainQuit.aspx");
        Assert.EndsWith("/admin/Default.aspx", fresh.Url);
        Assert.Contains("security error", fresh.Get("/admin/Info/ColumnShow.aspx"));
    }

    [Fact]
    public void SerialEntryKeepsTheSerialAndTheCheckStillRefusesOtherHosts()
    {
        string serial = string.Join("-", Enumerable.Repeat("00000000", 8));
        // The serial is posted by a browser that has not signed in, then read back from
        // snconfig.config on disk.
        Assert.Contains("网站序列号更新成功", new Browser(site).Post("/admin/key.aspx", new() { ["SN"] = serial }));
        Assert.Contains(serial, File.ReadAllText(site.SiteFile("/xml/snconfig.config")));
        // With the serial saved, a browser that presents a different host name is still refused,
        // while the default host gets through.
        Assert.Contains("序列号认证失败", new Browser(site, "www.example.com").Get("/admin/Default.aspx"));
        Assert.DoesNotContain("序列号认证失败", new Browser(site).Get("/admin/Default.aspx"));
    }

    [Fact]
    public void ChangePasswordThenSignInWithTheNewOne()
    {
        // The password is restored before any assertion runs. A failing assert therefore does not
        // leave the shared site with the changed password for later tests.
        string page = browser.Post("/admin/System/AdminModifyPwd.aspx", new() { ["oldAdminPass"] = "admin888", ["AdminPass1"] = "newpass9", ["AdminPass2"] = "newpass9" });
        var fresh = new Browser(site);
        fresh.SignIn("newpass9");
        string signedIn = fresh.Url;
        fresh.Post("/admin/System/AdminModifyPwd.aspx", new() { ["oldAdminPass"] = "newpass9", ["AdminPass1"] = "admin888", ["AdminPass2"] = "admin888" });
        Assert.Contains("window.location.href='../mainHome.aspx'", page);
        Assert.Contains("main.aspx?id=", signedIn);
    }

    [Fact]
    public void StatusHandlersStayQuietForASignedInAdmin()
    {
        var fresh = new Browser(site);
        fresh.SignIn();
        string main = fresh.Url;
        // For a signed-in admin, each status handler must return an empty body. SecurityURL is
        // given the escaped main-frame URL as sUrl.
        Assert.Equal("", fresh.Get("/admin/SecurityUpdate.aspx?id=1"));
        Assert.Equal("", fresh.Get("/admin/SecurityOnlines.aspx?id=1"));
        Assert.Equal("", fresh.Get("/admin/SecurityURL.aspx?id=1&sUrl=" + Uri.EscapeDataString(main)));
    }

    [Fact]
    public void ColumnsAddListModifyMoveAndDelete()
    {
        string first = Unique(), second = Unique();
        // Adds two fresh columns so the rename, the reordering and the delete below act only on
        // this test's data.
        string firstId = AddColumn(browser, first), secondId = AddColumn(browser, second);
        Assert.Contains("value=\"" + first + "\"", browser.Get("/admin/Info/ColumnModify.aspx?ColumnID=" + firstId));
        string page = browser.Post("/admin/Info/ColumnModify.aspx?ColumnID=" + firstId, new()
        {
            ["ColumnType"] = "2", ["ParentID"] = "0", ["ColumnName"] = first + "x", ["ColumnDir"] = first,
            ["ColumnTemplate"] = "/Template/ralnelia_list.html", ["InfoTemplate"] = "/Template/ralnelia_end.html", ["Keywords"] = "", ["Description"] = ""
        });
        Assert.Contains("修改网站栏目\"操作成功", page);
        // After the rename the id is unchanged and can now be found under the new name.
        Assert.Equal(firstId, ColumnId(browser, first + "x"));

        // SortStatus=1 must move the second column ahead of the renamed first, and SortStatus=2
        // must move it behind. The positions are compared with IndexOf on name plus "&nbsp;", so
        // each name matches only its own label.
        browser.Get("/admin/Info/ColumnShow.aspx?ColumnID=" + secondId + "&SortStatus=1");
        string list = browser.Get("/admin/Info/ColumnShow.aspx");
        Assert.True(list.IndexOf(second + "&nbsp;") < list.IndexOf(first + "x&nbsp;"));
        browser.Get("/admin/Info/ColumnShow.aspx?ColumnID=" + secondId + "&SortStatus=2");
        list = browser.Get("/admin/Info/ColumnShow.aspx");
        Assert.True(list.IndexOf(second + "&nbsp;") > list.IndexOf(first + "x&nbsp;"));

        // Deleting through delID must remove the column from the list, which makes ColumnId return
        // "".
        browser.Get("/admin/Info/ColumnShow.aspx?delID=" + secondId);
        Assert.Equal("", ColumnId(browser, second));
    }

    [Fact]
    public void ArticleIndexGeneratesAllTheHomePageAndOneColumn()
    {
        string column = Unique();
        string id = AddColumn(browser, column);
        AddArticle(browser, id, "首页" + column, "<p>正文</p>");
        // The generated index files are removed first so each assertion below sees a page rebuilt
        // by that request, not one left over from adding the article.
        File.Delete(site.SiteFile("/index.html"));
        File.Delete(site.SiteFile("/" + column + "/index.html"));

        // create=1 rebuilds everything, cindex=1 only the home page, and cColumnID only the chosen
        // column.
        Assert.Contains("生成完毕", browser.Get("/admin/Info/InfoIndex.aspx?create=1"));
        Assert.Contains("首页" + column, browser.Get("/" + column + "/index.html"));
        File.Delete(site.SiteFile("/index.html"));
        Assert.Contains("首页生成完毕", browser.Get("/admin/Info/InfoIndex.aspx?cindex=1"));
        Assert.Contains(">首页" + column + "</a>", browser.Get("/index.html"));
        File.Delete(site.SiteFile("/" + column + "/index.html"));
        Assert.Contains("所选栏目生成完毕", browser.Get("/admin/Info/InfoIndex.aspx?cColumnID=" + id));
        Assert.Contains("首页" + column, browser.Get("/" + column + "/index.html"));
    }

    [Fact]
    public void AddArticleWithAPictureWritesItsPageAndTheColumnPage()
    {
        string column = Unique();
        string id = AddColumn(browser, column);
        // A .txt upload is refused, and the message is read from the Label1 element.
        Assert.Equal("配图只能是jpg、gif、png或bmp图片", Browser.Label(AddArticle(browser, id, "文本" + column, "<p>正文</p>", "", new byte[] { 0x41 }, "notes.txt"), "Label1"));
        // These four bytes are the start of the PNG signature. The alias column+"a" names the
        // article page.
        string page = AddArticle(browser, id, "标题" + column, "<p>网站内容管理，网站技术。</p>", column + "a", new byte[] { 0x89, 0x50, 0x4E, 0x47 });
        Assert.Contains("信息添加成功", page);
        Assert.DoesNotContain("T02", page);

        // The article page sits under a folder named after the current month, even though PubTime
        // is set to a different date.
        string article = browser.Get("/" + column + "/" + DateTime.Now.ToString("yyyyMM") + "/" + column + "a.html");
        Assert.Contains("<font color=\"#ff0000\">标题" + column + "</font>", article);
        // Keywords was posted empty, yet the page carries four keywords that all occur in the
        // content.
        Assert.Contains("<meta name=\"keywords\" content=\"网站,内容,管理,技术\" />", article);
        // Takes the uploaded picture's path from the article page and checks that it serves with
        // status 200.
        string picture = Regex.Match(article, "<img src=\"(/upfile/syspic/[^\"]+)\"").Groups[1].Value;
        Assert.Equal(System.Net.HttpStatusCode.OK, browser.Status(picture));
        Assert.Contains("标题" + column, browser.Get("/" + column + "/index.html"));

        // Uses the fixed name "top" to check a short directory. Because the name is not unique,
        // ColumnId returns whichever "top" row comes first in the list.
        string shortId = AddColumn(browser, "top");
        Assert.Contains("信息添加成功", AddArticle(browser, shortId, "短目录" + column, "<p>正文</p>"));
        Assert.Contains("短目录" + column, browser.Get("/top/index.html"));
    }

    [Fact]
    public void ArticlePageCountsItsViews()
    {
        string column = Unique();
        string id = AddColumn(browser, column);
        AddArticle(browser, id, "浏览" + column, "<p>正文</p>", column + "v");
        string article = browser.Get("/" + column + "/" + DateTime.Now.ToString("yyyyMM") + "/" + column + "v.html");
        // Captures the counter script URL that the article page embeds, with its numeric ID and
        // tj=true.
        string counter = Regex.Match(article, "浏览：<script type=\"text/javascript\" src=\"(/common/ViewCount.aspx\\?ID=\\d+&tj=true)\"></script>").Groups[1].Value;

        // Each request with tj=true adds one view and writes the new count. The same URL without
        // tj only reads the count, so it stays at 2.
        Assert.Equal("document.write('1');", browser.Get(counter));
        Assert.Equal("document.write('2');", browser.Get(counter));
        Assert.Equal("document.write('2');", browser.Get(counter.Replace("&tj=true", "")));
        Assert.Contains("点击：2次", browser.Get("/admin/Info/InfoShow.aspx?ColumnID=" + id));
        // An ID that is not a number gives a count of 0 instead of an error.
        Assert.Equal("document.write('0');", browser.Get("/common/ViewCount.aspx?ID=x&tj=true"));
    }

    [Fact]
    public void ArticleListRecommendsAndDeletes()
    {
        string column = Unique();
        string id = AddColumn(browser, column);
        AddArticle(browser, id, "留下" + column, "<p>正文</p>");
        AddArticle(browser, id, "列表" + column, "<p>正文</p>");
        string list = browser.Get("/admin/Info/InfoShow.aspx?ColumnID=" + id);
        // Takes the id from the first recommend link in the list. The delete assertions below show
        // that this belongs to the later article.
        string infoId = Regex.Match(list, "InfoID=(\\d+)&IsElite=1").Groups[1].Value;

        // IsElite=1 adds the recommend mark and IsElite=0 removes it again. delID then deletes the
        // article.
        Assert.Contains(">荐</font>", browser.Get("/admin/Info/InfoShow.aspx?ColumnID=" + id + "&Page=1&InfoID=" + infoId + "&IsElite=1"));
        Assert.DoesNotContain(">荐</font>", browser.Get("/admin/Info/InfoShow.aspx?ColumnID=" + id + "&Page=1&InfoID=" + infoId + "&IsElite=0"));
        Assert.DoesNotContain("列表" + column, browser.Get("/admin/Info/InfoShow.aspx?ColumnID=" + id + "&Page=1&delID=" + infoId));
        // The column page is rebuilt after the delete: the deleted article is gone and the other
        // one stays.
        string columnPage = browser.Get("/" + column + "/index.html");
        Assert.DoesNotContain("列表" + column, columnPage);
        Assert.Contains("留下" + column, columnPage);
    }

    [Fact]
    public void ModifyArticleRewritesItsPage()
    {
        string column = Unique();
        string id = AddColumn(browser, column);
        AddArticle(browser, id, "旧" + column, "<p>旧的内容</p>", column + "m");
        // Reads the article id from its modify link in the column's list.
        string infoId = Regex.Match(browser.Get("/admin/Info/InfoShow.aspx?ColumnID=" + id), "InfoModify.aspx\\?InfoID=(\\d+)").Groups[1].Value;
        Assert.Contains("value=\"旧" + column + "\"", browser.Get("/admin/Info/InfoModify.aspx?InfoID=" + infoId));

        var fields = new Dictionary<string, string>
        {
            ["Title"] = "新" + column, ["iFontColor"] = "", ["VisitFile"] = column + "m", ["Content"] = "<p>新的内容</p>", ["Intro"] = "",
            ["Keywords"] = "", ["Description"] = "", ["Author"] = "", ["CopyFrom"] = "", ["PubTime"] = "2026-12-02 08:00:00"
        };
        // The same rejection of a .txt picture applies on the modify form. The form is then posted
        // again without any file.
        Assert.Equal("配图只能是jpg、gif、png或bmp图片", Browser.Label(browser.Post("/admin/Info/InfoModify.aspx?InfoID=" + infoId, fields, "FileUpload1", new byte[] { 0x41 }, "notes.txt"), "Label1"));
        string page = browser.Post("/admin/Info/InfoModify.aspx?InfoID=" + infoId, fields);
        Assert.Contains("信息修改成功", page);
        string article = browser.Get("/" + column + "/" + DateTime.Now.ToString("yyyyMM") + "/" + column + "m.html");
        // The rebuilt page at the same alias must show the new title, the new content and the new
        // publish time.
        Assert.Contains("<h2>新" + column + "</h2>", article);
        Assert.Contains("<p>新的内容</p>", article);
        Assert.Contains("2026-12-02 08:00:00", article);
    }

    [Fact]
    public void SinglePageIsWrittenAndUpdated()
    {
        string column = Unique();
        // Type 3 columns are edited through InfoPage.aspx and written straight to the column's
        // index.html.
        string id = AddColumn(browser, column, 3);
        Assert.Contains("单页更新成功", browser.Post("/admin/Info/InfoPage.aspx?ColumnID=" + id, new() { ["Title"] = "关于", ["Content"] = "<p>第一版</p>", ["Keywords"] = "", ["Description"] = "" }));
        Assert.Contains("<p>第一版</p>", browser.Get("/" + column + "/index.html"));
        browser.Post("/admin/Info/InfoPage.aspx?ColumnID=" + id, new() { ["Title"] = "关于", ["Content"] = "<p>第二版</p>", ["Keywords"] = "", ["Description"] = "" });
        Assert.Contains("<p>第二版</p>", browser.Get("/" + column + "/index.html"));
        // After two saves the count next to the column on InfoIndex is still (1), so saving a
        // second time updates the single entry.
        Assert.Contains("(1)", Regex.Match(browser.Get("/admin/Info/InfoIndex.aspx"), column + "</a>&nbsp;\\(\\d+\\)").Value);
    }

    [Fact]
    public void ExternalLinksAddListModifyDeleteAndLinkTheWord()
    {
        // The "词" prefix keeps the two link names different. The second link is added with an
        // empty description.
        string word = "词" + Unique(), other = Unique();
        Assert.Contains("外链添加\"操作成功", browser.Post("/admin/Info/ALinkAdd.aspx", new() { ["LinkName"] = word, ["LinkDes"] = "说明", ["LinkUrl"] = "http://example.com/a" }));
        browser.Post("/admin/Info/ALinkAdd.aspx", new() { ["LinkName"] = other, ["LinkDes"] = "", ["LinkUrl"] = "http://example.com/c" });
        // The pattern ties the link name, its description cell and the delID in the same row to
        // pick out the id.
        string linkId = Regex.Match(browser.Get("/admin/Info/ALinkShow.aspx"), word + "</a></td><td class=\"srow\">说明</td>\\s*<td class=\"srow\" ><a [^>]*delID=(\\d+)").Groups[1].Value;
        Assert.Contains("外链修改\"操作成功", browser.Post("/admin/Info/ALinkModify.aspx?LinkID=" + linkId, new() { ["LinkName"] = word, ["LinkDes"] = "新说明" + other, ["LinkUrl"] = "http://example.com/b" }));

        string column = Unique();
        AddArticle(browser, AddColumn(browser, column), "外链", "<p>这里有" + word + "和" + other + "。</p>", column + "l");
        // Both words in the content become links. Each link's title is its description, which is
        // empty for the second link.
        Assert.Contains("<a href=\"http://example.com/b\" target=\"_blank\" title=\"新说明" + other + "\">" + word + "</a>和<a href=\"http://example.com/c\" target=\"_blank\" title=\"\">" + other + "</a>", browser.Get("/" + column + "/" + DateTime.Now.ToString("yyyyMM") + "/" + column + "l.html"));

        Assert.DoesNotContain(word, browser.Get("/admin/Info/ALinkShow.aspx?Page=1&delID=" + linkId));
        // Deleting a link must also remove it from alinks.config on disk.
        Assert.DoesNotContain(word, File.ReadAllText(site.SiteFile("/xml/alinks.config")));
    }

    [Fact]
    public void LabelsAddListModifyDeleteAndReplaceInPages()
    {
        string name = Unique();
        Assert.Contains("标签创建\"操作成功", browser.Post("/admin/Info/LabelAdd.aspx", new() { ["LabelTitle"] = "页脚", ["LabelName"] = name, ["LabelContent"] = "<p>旧页脚</p>" }));
        // Reads the label id from the delete link in the row that shows {label_name}.
        string labelId = Regex.Match(browser.Get("/admin/Info/LabelShow.aspx"), "\\{label_" + name + "\\}</td><td class=\"srow\" >\\s*<a [^>]*delID=(\\d+)").Groups[1].Value;
        Assert.Contains("修改标签\"操作成功", browser.Post("/admin/Info/LabelModify.aspx?LabelID=" + labelId, new() { ["LabelTitle"] = "页脚", ["LabelName"] = name, ["LabelContent"] = "<p>新页脚</p>" }));

        string template = "/Template/" + name + ".html";
        // The template lists up to 10 titles and then puts the label placeholder after the list.
        browser.Post("/admin/Info/TemplateAdd.aspx", new() { ["TemplatePath"] = template, ["TemplateContent"] = "<ul>{ralnelia:list(10)}<li>{info:title}</li>{/ralnelia:list}</ul>{label_" + name + "}" });
        string column = Unique();
        // The new column uses this template for its list page, so its index.html shows the label's
        // content after the edit.
        AddArticle(browser, AddColumn(browser, column, 2, 0, template), "有标签", "<p>正文</p>");
        Assert.Contains("<p>新页脚</p>", browser.Get("/" + column + "/index.html"));

        // Deleting the label removes its {label_...} placeholder from the label list.
        Assert.DoesNotContain("{label_" + name + "}", browser.Get("/admin/Info/LabelShow.aspx?delID=" + labelId));
    }

    [Fact]
    public void TemplatesAddListModifyRenameCopyAndDelete()
    {
        string name = Unique();
        Assert.Contains("模板添加成功", browser.Post("/admin/Info/TemplateAdd.aspx", new() { ["TemplatePath"] = "/Template/" + name + ".html", ["TemplateContent"] = "<p>一</p>" }));
        Assert.Contains("TemplateModify.aspx?tPath=/Template/" + name + ".html", browser.Get("/admin/Info/TemplateShow.aspx"));
        Assert.Contains("&lt;p&gt;一&lt;/p&gt;", browser.Get("/admin/Info/TemplateModify.aspx?tPath=/Template/" + name + ".html"));

        // Posting a new TemplatePath renames the file as well as saving the content, so the old
        // file must be gone.
        string page = browser.Post("/admin/Info/TemplateModify.aspx?tPath=/Template/" + name + ".html", new() { ["TemplatePath"] = "/Template/" + name + "r.html", ["TemplateContent"] = "<p>二</p>" });
        Assert.Contains("模板修改成功", page);
        Assert.False(File.Exists(site.SiteFile("/Template/" + name + ".html")));
        // A leading U+FEFF byte-order mark is trimmed before the exact comparison.
        Assert.Equal("<p>二</p>", browser.Get("/Template/" + name + "r.html").TrimStart('\uFEFF'));

        // Copying a template writes a file with "_copy" added before the extension. delFile then
        // removes that copy.
        Assert.Contains("模板复制成功", browser.Get("/admin/Info/TemplateShow.aspx?copyFile=/Template/" + name + "r.html"));
        Assert.True(File.Exists(site.SiteFile("/Template/" + name + "r_copy.html")));
        browser.Get("/admin/Info/TemplateShow.aspx?delFile=/Template/" + name + "r_copy.html");
        Assert.False(File.Exists(site.SiteFile("/Template/" + name + "r_copy.html")));
    }

    [Fact]
    public void TagAndKeywordListsAreSavedAndReadBack()
    {
        // A directory is put in place of the config file so the save cannot write, and no success
        // message may appear. The directory is deleted before the loop, so the loop's saves can
        // write the file again.
        File.Delete(site.SiteFile("/xml/qtags.config"));
        Directory.CreateDirectory(site.SiteFile("/xml/qtags.config"));
        Assert.DoesNotContain("更新成功", browser.Post("/admin/System/SText.aspx?act=tags", new() { ["TextBox1"] = "网站" }));
        Directory.Delete(site.SiteFile("/xml/qtags.config"));
        foreach (string act in new[] { "tags", "words" })
        {
            string page = browser.Post("/admin/System/SText.aspx?act=" + act, new() { ["TextBox1"] = "网站|内容|管理|技术|" + act });
            Assert.Contains("更新成功", page);
            Assert.Contains("window.location.href='../mainHome.aspx'", page);
            // The saved text must come back in the textarea when the same act page is loaded.
            Assert.Contains("网站|内容|管理|技术|" + act + "</textarea>", browser.Get("/admin/System/SText.aspx?act=" + act));
        }
    }
}
