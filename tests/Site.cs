/*
 * Starts the site under test and gives tests an HTTP client that behaves like a browser. `Site` is
 * the fixture for the "site" collection. Its constructor launches `start.sh` with a new temporary
 * database path and polls `admin.aspx` until it answers OK, and `Dispose` kills the process tree
 * and deletes that file. Each `Browser` keeps its own cookies, so each one is a separate session.
 * `Post` replays a page's hidden fields so Web Forms postbacks are accepted, and `Admin` returns a
 * `Browser` already signed in.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Sunlight.Tests;

/// <summary>Starts the site with the README's start command on a fresh database, and stops it.</summary>
public class Site : IDisposable
{
    public const string Base = "http://127.0.0.1:8080/";
    public static readonly string Root = FindRoot();
    /// <summary>
    /// Read fresh from `Web.config` on each use, from the `adminpassword` key.
    /// </summary>
    public static string Password => Regex.Match(File.ReadAllText(Path.Combine(Root, "src/Web.config")), "key=\"adminpassword\" value=\"([^\"]*)\"").Groups[1].Value;
    readonly Process process;
    /// <summary>
    /// A new GUID per `Site` means each run starts on its own database file.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "sunlight-test-" + Guid.NewGuid().ToString("N") + ".db");

    public Site()
    {
        process = Process.Start(new ProcessStartInfo("bash", new[] { Path.Combine(Root, "start.sh"), data }) { UseShellExecute = false });
        using var http = new HttpClient();
        // Polls once a second for up to five minutes, stopping early if the process exits.
        // `.Result` wraps connection failures in `AggregateException`, which is ignored while the
        // site is still starting.
        for (var until = DateTime.Now.AddMinutes(5); DateTime.Now < until && !process.HasExited; Thread.Sleep(1000))
        {
            try
            {
                if (http.GetAsync(Base + "admin.aspx").Result.StatusCode == HttpStatusCode.OK)
                    return;
            }
            catch (AggregateException) { }
        }
        // The process is stopped before throwing, so a failed start leaves nothing running.
        Dispose();
        throw new InvalidOperationException("the site did not start");
    }

    public void Dispose()
    {
        // `Kill(true)` ends bash and every process it started, not only the shell.
        process.Kill(true);
        process.WaitForExit();
        File.Delete(data);
    }

    /// <summary>
    /// Walks up from the test binaries' folder until it finds `start.sh`, taking that folder as the
    /// repository root.
    /// </summary>
    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
            dir = dir.Parent;
        return dir.FullName;
    }

    public static string Pic(string name) => Path.Combine(Root, "src/productpic", name);
}

/// <summary>
/// xUnit creates one `Site` for all classes marked `[Collection("site")]` and disposes it after
/// them. Tests in one collection don't run in parallel with each other.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

/// <summary>A visitor with cookies who fills in and posts Web Forms pages as a browser does.</summary>
public class Browser
{
    /// <summary>
    /// `BaseAddress` lets `Get` and `Post` take paths relative to the site.
    /// </summary>
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Site.Base) };
    public string Url { get; private set; }

    public async Task<string> Get(string path)
    {
        var response = await http.GetAsync(path);
        // This is the address after any redirects, without the leading slash, for example
        // "messages.aspx".
        Url = response.RequestMessage.RequestUri.PathAndQuery.TrimStart('/');
        var html = await response.Content.ReadAsStringAsync();
        // A non-success status fails the test, with the body as the message.
        Assert.True(response.IsSuccessStatusCode, html);
        return html;
    }

    /// <summary>GETs the page, then posts its form back with these fields, the button and the files.</summary>
    public async Task<string> Post(string path, string button, IEnumerable<(string, string)> fields, params (string Field, string Name, byte[] Data)[] files)
    {
        var page = await Get(path);
        // Hidden inputs are matched only with attributes in the order name, id, value. Their
        // values are HTML-decoded because the page encodes them, and the caller's fields come
        // after them.
        var values = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .Select(m => (m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value))).Concat(fields).ToList();
        // Sending the button's name with any value makes the server treat that button as clicked.
        values.Add((button, "x"));
        HttpContent content;
        var fileInputs = Regex.Matches(page, "<input name=\"([^\"]+)\"[^>]*type=\"file\"").Select(m => m.Groups[1].Value).ToList();
        // Plain form encoding is used when the page has no file input. Otherwise the form goes as
        // multipart.
        if (fileInputs.Count == 0)
            content = new FormUrlEncodedContent(values.Select(v => new KeyValuePair<string, string>(v.Item1, v.Item2)));
        else
        {
            var multipart = new MultipartFormDataContent();
            foreach (var (name, value) in values)
                multipart.Add(new StringContent(value), name);
            foreach (var input in fileInputs)
            {
                // A file input the caller gave no file for still gets a part, empty and with an
                // empty quoted file name.
                var file = files.FirstOrDefault(f => f.Field == input);
                var part = new ByteArrayContent(file.Data ?? Array.Empty<byte>());
                part.Headers.ContentDisposition = new("form-data") { Name = "\"" + input + "\"", FileName = "\"" + file.Name + "\"" };
                part.Headers.ContentType = new("application/octet-stream");
                multipart.Add(part);
            }
            content = multipart;
        }
        var response = await http.PostAsync(path, content);
        Url = response.RequestMessage.RequestUri.PathAndQuery.TrimStart('/');
        var html = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, html);
        return html;
    }

    /// <summary>
    /// Without a password, it signs in with the one from `Web.config`.
    /// </summary>
    public Task<string> SignIn(string password = null) =>
        Post("admin.aspx", "btnLogin", new[] { ("txtPassword", password ?? Site.Password) });

    public static async Task<Browser> Admin()
    {
        var b = new Browser();
        await b.SignIn();
        return b;
    }
}
