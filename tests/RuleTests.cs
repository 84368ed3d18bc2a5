/*
 * Checks the site's refusals and error paths through its admin pages: failed sign-ins, bad frame
 * ids, status codes from the security handlers, and duplicate or badly placed columns, links,
 * labels, aliases, templates and serials. Each test drives a signed-in Browser against the program
 * that the Site fixture started, and reads the answer from a named Label span or from the raw page
 * text. Unique, AddColumn, AddArticle and ColumnId come in through the static import of JobTests.
 * LockTests runs under a fixture of its own, so its lock-out cannot reach the administrator these
 * tests sign in as.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using static Ralnelia.Tests.JobTests;

namespace Ralnelia.Tests;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests : IClassFixture<Site>
{
    /// <summary>
    /// Shared by every test in the class. xUnit builds a new class instance for each test, so each
    /// test signs in again with its own browser.
    /// </summary>
    readonly Site site;
    readonly Browser browser;

    public RuleTests(Site site)
    {
        this.site = site;
        browser = new Browser(site);
        browser.SignIn();
    }

    Dictionary<string, string> Column(string name, string dir, string parent = "0") => new()
    {
        ["ColumnType"] = "2", ["ParentID"] = parent, ["ColumnName"] = name, ["ColumnDir"] = dir,
        ["ColumnTemplate"] = "/Template/ralnelia_list.html", ["InfoTemplate"] = "/Template/ralnelia_end.html", ["Keywords"] = "", ["Description"] = ""
    };

    [Fact]
    public void AdminScreensFindTheScriptsStylesAndImagesTheyLoad()
    {
        string main = browser.Url;
        string column = Unique();
        // Adds a column with a child under it, so the column pages have rows to render.
        AddColumn(browser, column + "b", 2, int.Parse(AddColumn(browser, column)));
        // Creates a .css template, so the TemplateModify page in the loop below has a file to
        // open.
        browser.Post("/admin/Info/TemplateAdd.aspx", new() { ["TemplatePath"] = "/Template/" + column + ".css", ["TemplateContent"] = "p { margin: 0; }" });
        foreach (string page in new[] { main, site.Root + "/admin/Info/ColumnShow.aspx", site.Root + "/admin/Info/InfoIndex.aspx", site.Root + "/admin/Info/TemplateModify.aspx?tPath=/Template/" + column + ".css" })
        {
            // Only links without a colon are kept, which leaves out absolute URLs with a scheme.
            var files = Regex.Matches(browser.Get(page), "(?:src|href)=\"([^\":]+\\.(?:js|css|gif))\"");
            Assert.NotEmpty(files);
            foreach (Match file in files)
            {
                // The link is resolved against the page's own folder. For example, "../js/a.js" on
                // /admin/Info/ColumnShow.aspx gives /admin/js/a.js. The link is paired into both
                // tuples, so a failure names the file.
                Assert.Equal((file.Value, HttpStatusCode.OK), (file.Value, browser.Status(new Uri(new Uri(page), file.Groups[1].Value).AbsolutePath)));
            }
        }
    }

    [Fact]
    public void SignInRefusesAWrongPasswordAnUnknownNameAndANameThatIsNoEmail()
    {
        // A browser with no cookies, so nothing from the signed-in browser helps it.
        var fresh = new Browser(site);
        Assert.Equal("帐号/密码错误", Browser.Label(fresh.SignIn("wrong1"), "Label2"));
        Assert.Equal("帐号/密码错误", Browser.Label(fresh.Post("/admin/Default.aspx", new() { ["AdminName"] = "nobody@example.com", ["AdminPass"] = "admin888" }), "Label1"));
        // A name that is not an email gets a "security error" page, not the password label.
        Assert.StartsWith("security error", fresh.Post("/admin/Default.aspx", new() { ["AdminName"] = "admin", ["AdminPass"] = "admin888" }));
        // After these failures the right password still works, which shows they have not reached
        // the lock limit.
        fresh.SignIn();
        Assert.Contains("main.aspx?id=", fresh.Url);
    }

    [Fact]
    public void MainFrameRefusesAWrongIdOrNoSignIn()
    {
        // An id of 32 zeros is refused both with and without a signed-in session.
        Assert.Contains("alert(\"security error\")", browser.Get("/admin/main.aspx?id=" + new string('0', 32)));
        Assert.Contains("alert(\"security error\")", new Browser(site).Get("/admin/main.aspx?id=" + new string('0', 32)));
    }

    [Fact]
    public void StatusHandlersReportEachFault()
    {
        var stranger = new Browser(site);
        Assert.Equal("20001", stranger.Get("/admin/SecurityOnlines.aspx?id=1"));
        Assert.Equal("30002", stranger.Get("/admin/SecurityURL.aspx?id=1&sUrl=main.aspx"));
        var first = new Browser(site);
        first.SignIn();
        // Inserting a 0 after "id=" changes the id in the browser's own main frame URL, so the URL
        // check fails with 30001 even though the session is valid.
        Assert.Equal("30001", first.Get("/admin/SecurityURL.aspx?id=1&sUrl=" + Uri.EscapeDataString(first.Url.Replace("id=", "id=0"))));
        // A second sign-in to the same account makes the first browser's online check report
        // 20003.
        new Browser(site).SignIn();
        Assert.Equal("20003", first.Get("/admin/SecurityOnlines.aspx?id=1"));
    }

    [Fact]
    public void ColumnWithChildrenCannotBeDeleted()
    {
        string parent = Unique(), child = Unique();
        string parentId = AddColumn(browser, parent, 1);
        AddColumn(browser, child, 2, int.Parse(parentId));
        Assert.Contains("请先删除本栏目的子栏目", browser.Get("/admin/Info/ColumnShow.aspx?delID=" + parentId));
        // The refused delete left the parent column in place under the same id.
        Assert.Equal(parentId, ColumnId(browser, parent));
    }

    [Fact]
    public void ColumnFolderNameAndParentRules()
    {
        string name = Unique();
        string id = AddColumn(browser, name);
        // Reusing name as the folder is refused, because it matches the column just added. "admin"
        // on the next line is refused in the same way.
        Assert.Equal("栏目目录重复或无法使用", Browser.Label(browser.Post("/admin/Info/ColumnAdd.aspx", Column(Unique(), name)), "Label2"));
        Assert.Equal("栏目目录重复或无法使用", Browser.Label(browser.Post("/admin/Info/ColumnAdd.aspx", Column(Unique(), "admin")), "Label2"));
        Assert.Equal("栏目名称重复", Browser.Label(browser.Post("/admin/Info/ColumnAdd.aspx", Column(name, Unique())), "Label1"));
        // A column's own id as its parent is refused.
        Assert.Equal("你的上级栏目不能为自己", Browser.Label(browser.Post("/admin/Info/ColumnModify.aspx?ColumnID=" + id, Column(name, name, id)), "Label1"));
        AddColumn(browser, Unique(), 2, int.Parse(id));
        // The column now has a child, so moving it under another new column is refused.
        Assert.StartsWith("想要改变上级栏目", Browser.Label(browser.Post("/admin/Info/ColumnModify.aspx?ColumnID=" + id, Column(name, name, AddColumn(browser, Unique()))), "Label1"));
    }

    [Fact]
    public void LinkLabelAndArticleAliasMustBeUnique()
    {
        string name = Unique();
        var link = new Dictionary<string, string> { ["LinkName"] = name, ["LinkDes"] = "", ["LinkUrl"] = "http://example.com/" };
        browser.Post("/admin/Info/ALinkAdd.aspx", link);
        Assert.Equal("名称已经存在！", Browser.Label(browser.Post("/admin/Info/ALinkAdd.aspx", link), "Label1"));

        var label = new Dictionary<string, string> { ["LabelTitle"] = "标题", ["LabelName"] = name, ["LabelContent"] = "" };
        browser.Post("/admin/Info/LabelAdd.aspx", label);
        // Only the case changes, and the duplicate is still refused, so label names are compared
        // without regard to case.
        label["LabelName"] = name.ToUpper();
        Assert.Equal("标签重复，请重新输入标签名称", Browser.Label(browser.Post("/admin/Info/LabelAdd.aspx", label), "Label1"));

        string column = AddColumn(browser, Unique());
        AddArticle(browser, column, "一", "<p>一</p>", name);
        // Two articles in the same column cannot share an alias.
        Assert.Equal("别名重复，请重新输入别名", Browser.Label(AddArticle(browser, column, "二", "<p>二</p>", name), "Label1"));
    }

    [Fact]
    public void TemplateNamesMustBeUnderTemplateNotAspAndNew()
    {
        // Posts a new template and returns the text of Label1.
        string Add(string path) => Browser.Label(browser.Post("/admin/Info/TemplateAdd.aspx", new() { ["TemplatePath"] = path, ["TemplateContent"] = "x" }), "Label1");
        Assert.Equal("模板名称错误", Add("/Other/" + Unique() + ".html"));
        Assert.Equal("模板名称错误", Add("/Template/" + Unique() + ".aspx"));
        Assert.Equal("模板名称已经存在", Add("/Template/ralnelia_end.html"));
        // Renaming the index template onto the list template's path is refused. The next check
        // shows the list file still holds its content.
        string page = browser.Post("/admin/Info/TemplateModify.aspx?tPath=/Template/ralnelia_index.html", new() { ["TemplatePath"] = "/Template/ralnelia_list.html", ["TemplateContent"] = "x" });
        Assert.Equal("模板名称已经存在", Browser.Label(page, "Label1"));
        Assert.Contains("{ralnelia:list(10)}", File.ReadAllText(site.SiteFile("/Template/ralnelia_list.html")));
        // The .aspx file is written straight into the site folder, so it exists before the modify
        // page is asked to save it. Its content stays "x" after the refused save.
        string aspx = "/Template/" + Unique() + ".aspx";
        File.WriteAllText(site.SiteFile(aspx), "x");
        Assert.Equal("模板名称错误", Browser.Label(browser.Post("/admin/Info/TemplateModify.aspx?tPath=" + aspx, new() { ["TemplatePath"] = aspx, ["TemplateContent"] = "y" }), "Label1"));
        Assert.Equal("x", File.ReadAllText(site.SiteFile(aspx)));
    }

    [Fact]
    public void SerialWithoutADashOrOfTheWrongLengthIsRefused()
    {
        // Seventy-one characters with no dash, then a short value with a dash. Neither may leave a
        // serial config file behind.
        Assert.Contains("序列号不正确", browser.Post("/admin/key.aspx", new() { ["SN"] = new string('0', 71) }));
        Assert.Contains("序列号不正确", browser.Post("/admin/key.aspx", new() { ["SN"] = "0000-0000" }));
        Assert.False(File.Exists(site.SiteFile("/xml/snconfig.config")));
    }
}

/// <summary>The sign-in lock, on a program of its own: it locks the administrator out.</summary>
public class LockTests : IClassFixture<Site>
{
    /// <summary>
    /// Its own Site instance, so the lock does not carry over to RuleTests.
    /// </summary>
    readonly Site site;

    public LockTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void MoreThanFiveFailuresLockTheSignIn()
    {
        var browser = new Browser(site);
        // Five failures followed by the right password still sign in.
        for (int i = 0; i < 5; i++)
        {
            browser.SignIn("wrong1");
        }
        browser.SignIn();
        Assert.Contains("main.aspx?id=", browser.Url);
        // Six more failures in a row, and the right password then gets the lock message.
        for (int i = 0; i < 6; i++)
        {
            browser.SignIn("wrong1");
        }
        Assert.Equal("尝试次数太多，请稍后", Browser.Label(browser.SignIn(), "Label1"));
    }
}
