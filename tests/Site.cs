/*
 * Runs the program the way a user would, through start.sh, with a temporary run folder and three
 * free ports. The constructor returns only once the database has printed "listening" and the
 * sign-in page serves its form. On dispose it stops the process tree and deletes the folder.
 * Browser drives the pages over HTTP with a cookie jar, following redirects, and posts forms the
 * way the page would. It scrapes the page's hidden "__" fields, overlays the given values and adds
 * Button1.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralnelia.Tests;

/// <summary>The program as users start it: ./start.sh with its own run folder and free ports.</summary>
public sealed class Site : IDisposable
{
    /// <summary>
    /// Base URL of the running site, on the loopback address and the chosen port.
    /// </summary>
    public readonly string Root;
    readonly Process process;
    readonly string runDir;

    public Site()
    {
        // Walks up from the test binaries until it reaches the folder that holds start.sh.
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "start.sh")))
        {
            repo = Path.GetDirectoryName(repo);
        }
        runDir = Directory.CreateTempSubdirectory("ralnelia-").FullName;
        int port = FreePort(), dbPort = FreePort(), fcgiPort = FreePort();
        var start = new ProcessStartInfo("bash", Path.Combine(repo, "start.sh")) { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["RUN_DIR"] = runDir;
        start.Environment["PORT"] = port.ToString();
        start.Environment["DB_PORT"] = dbPort.ToString();
        start.Environment["FCGI_PORT"] = fcgiPort.ToString();
        // Completed by the first output line that contains "listening". TrySetResult ignores any
        // later lines.
        var dbReady = new TaskCompletionSource();
        process = Process.Start(start);
        process.OutputDataReceived += (_, e) => { if (e.Data != null && e.Data.Contains("listening")) dbReady.TrySetResult(); };
        // Both streams are read, because a redirected stream left unread can fill its pipe and
        // stall the child.
        process.ErrorDataReceived += (_, e) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        Root = "http://127.0.0.1:" + port;
        using var http = new HttpClient();
        // Up to 300 tries, 500 ms apart, about 150 seconds in all. Refused connections and error
        // statuses surface from .Result as AggregateException and simply retry.
        for (int i = 0; i < 300; i++)
        {
            try
            {
                if (dbReady.Task.IsCompleted && http.GetStringAsync(Root + "/admin/Default.aspx").Result.Contains("AdminName"))
                {
                    return;
                }
            }
            catch (AggregateException)
            {
            }
            // Stops waiting at once if the script has exited.
            Assert.False(process.HasExited, "start.sh stopped");
            Thread.Sleep(500);
        }
        // A constructor that throws never hands out the fixture, so it cleans up after itself
        // here.
        Dispose();
        throw new TimeoutException("the program did not start");
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free port. The listener is stopped again so the program
        // can bind the port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>A file of the running site's folder.</summary>
    public string SiteFile(string path) => Path.Combine(runDir, "web", path.TrimStart('/'));

    /// <summary>
    /// Sends SIGTERM so start.sh can shut down, waits up to 30 seconds, and then kills the whole
    /// process tree.
    /// </summary>
    public void Dispose()
    {
        if (!process.HasExited)
        {
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            if (!process.WaitForExit(30000))
            {
                process.Kill(true);
            }
        }
        Directory.Delete(runDir, true);
    }
}

/// <summary>A browser: keeps cookies, follows redirects, posts forms with their hidden fields and Button1.</summary>
public sealed class Browser
{
    readonly HttpClient http;
    readonly Site site;
    readonly CookieContainer cookies = new CookieContainer();
    /// <summary>
    /// The final URL after redirects of the last Get or Post. Status leaves it unchanged.
    /// </summary>
    public string Url;

    public Browser(Site site, string host = null)
    {
        this.site = site;
        http = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri(site.Root) };
        if (host != null)
        {
            // Replaces the Host header on every request, while connections still go to Root.
            http.DefaultRequestHeaders.Host = host;
        }
    }

    public string Get(string path)
    {
        var response = http.GetAsync(path).Result;
        Url = response.RequestMessage.RequestUri.ToString();
        return response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// The status after any redirects have been followed.
    /// </summary>
    public HttpStatusCode Status(string path) => http.GetAsync(path).Result.StatusCode;

    /// <summary>The browser closed and opened again: it keeps the cookies that have an expiry date.</summary>
    public Browser Reopen()
    {
        // The new browser does not keep any Host override. Only persistent cookies are copied, and
        // session cookies with no expiry are dropped.
        var reopened = new Browser(site);
        foreach (Cookie cookie in cookies.GetAllCookies())
        {
            if (cookie.Expires != DateTime.MinValue)
            {
                reopened.cookies.Add(cookie);
            }
        }
        return reopened;
    }

    public string Post(string path, Dictionary<string, string> fields, string fileField = null, byte[] file = null, string fileName = "picture.png")
    {
        var values = new Dictionary<string, string>();
        // Fetches the form first. The pattern only matches hidden inputs written with type, name,
        // id and value in that order.
        foreach (Match m in Regex.Matches(Get(path), "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
        {
            values[m.Groups[1].Value] = m.Groups[2].Value;
        }
        // Caller values overwrite scraped values that share a key.
        foreach (var field in fields)
        {
            values[field.Key] = field.Value;
        }
        values["Button1"] = "Button1";
        HttpContent content = new FormUrlEncodedContent(values);
        // With a file, the same values go as multipart parts, followed by the file part.
        if (file != null)
        {
            var parts = new MultipartFormDataContent();
            foreach (var value in values)
            {
                parts.Add(new StringContent(value.Value), value.Key);
            }
            parts.Add(new ByteArrayContent(file), fileField, fileName);
            content = parts;
        }
        var response = http.PostAsync(path, content).Result;
        Url = response.RequestMessage.RequestUri.ToString();
        return response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Always the same account. Only the password can vary.
    /// </summary>
    public string SignIn(string password = "admin888") =>
        Post("/admin/Default.aspx", new() { ["AdminName"] = "admin@example.com", ["AdminPass"] = password });

    /// <summary>The text of a Label control.</summary>
    public static string Label(string page, string id) => Regex.Match(page, "<span id=\"" + id + "\"[^>]*>([^<]*)</span>").Groups[1].Value;
}
