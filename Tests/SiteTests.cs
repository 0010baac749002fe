/*
 * These integration tests drive the running site over HTTP and inspect the HTML it returns.
 * Browser builds a client. TraceRows pulls the "serial. name" cells out of a trace table.
 * FindAsync replays a Find postback. The tests cover tracing requested by query string, requests
 * that must stay untraced, tracing switched on in config and read back through TraceNet.axd,
 * numbering of long traces, and a traced web method.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace TraceNet.Tests;

/// <summary>
/// Requests to App as "./start.sh test" serves it: at / with the shipped web.config, at /traced/ a copy
/// with Tracing on. One class, so the tests run one at a time: both apps' traces share storage per app.
/// </summary>
public class SiteTests
{
    /// <summary>
    /// The page frame comes first at serial 0, then the five DAO calls in the order LoadStudents
    /// makes them: one Save per student, then GetById, Delete and GetAll.
    /// </summary>
    static readonly string[] LoadStudentsTrace =
    {
        "0. LoadStudents() at Default.aspx", "1. StudentDAO.Save()", "2. StudentDAO.Save()",
        "3. StudentDAO.GetById()", "4. StudentDAO.Delete()", "5. StudentDAO.GetAll()",
    };

    static HttpClient Browser(bool language = true)
    {
        var client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080") };
        // With language false no Accept-Language header is sent, and PageNotTracedUnlessAsked
        // expects ?Trace=true then to produce no table.
        if (language) client.DefaultRequestHeaders.Add("Accept-Language", "en");
        return client;
    }

    // "serial. name" of each row of a trace table, the header first.
    static List<string> TraceRows(string html) =>
        Regex.Matches(html, @"<td[^>]*>(\d+)\.</td><td[^>]*><strong>([^<]+)</strong>")
            .Select(m => m.Groups[1].Value + ". " + m.Groups[2].Value).ToList();

    // Loads the page, then posts its form back with the name typed in and Find clicked.
    static async Task<string> FindAsync(HttpClient client, string url, string name)
    {
        // The page is always fetched from /Default.aspx whatever url is. This gives the post the
        // page's current hidden fields, such as view state.
        string page = await client.GetStringAsync("/Default.aspx");
        var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        form["NameBox"] = name;
        // Naming the button with its value in the form data is what raises FindButton_Click on the
        // server.
        form["FindButton"] = "Find";
        var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
        return await response.Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task PageTracedOnDemand()
    {
        string html = await Browser().GetStringAsync("/Default.aspx?Trace=true");

        Assert.Contains("Saved 2 students. Student 1 is named 100.", html);
        // The trace table is appended after the page markup, so the closing html tag comes before
        // the first table.
        Assert.True(html.IndexOf("</html>") < html.IndexOf("<table"));
        Assert.Equal(LoadStudentsTrace, TraceRows(html));
        Assert.Contains("data=App.Data.Entity.Student", html);
        // Id=2 is the argument of the Delete(2) call in LoadStudents.
        Assert.Contains("Id=2", html);
    }

    [Fact]
    public async Task PostbackTracedWithTheNestedCall()
    {
        string html = await FindAsync(Browser(), "/Default.aspx?Trace=true", "Sam");

        Assert.Contains("Found 0 student(s) named Sam.", html);
        // Serials run 0 to 4 in call order, and GetByName's entry sits between GetById calls.
        Assert.Equal(new[] { "0. FindButton_Click() at Default.aspx", "1. StudentDAO.GetAll()", "2. StudentDAO.GetById()", "3. StudentDAO.GetByName()", "4. StudentDAO.GetById()" }, TraceRows(html));
        Assert.Contains("Id=1", html);
        Assert.Contains("Name=&quot;Sam&quot;", html);
        Assert.Contains("Id=6", html);
        Assert.DoesNotContain("Exception occurred:", html);
    }

    [Theory]
    [InlineData("/Default.aspx", true)]
    [InlineData("/Default.aspx?Trace=yes", true)]
    [InlineData("/Default.aspx?Trace=true", false)]
    public async Task PageNotTracedUnlessAsked(string url, bool language)
    {
        string html = await Browser(language).GetStringAsync(url);

        Assert.Contains("Saved 2 students.", html);
        Assert.DoesNotContain("<table", html);
    }

    [Fact]
    public async Task FindUntracedShowsTheCount()
    {
        string html = await FindAsync(Browser(), "/Default.aspx", "Sam");

        Assert.Contains("<span id=\"ResultLabel\">Found 0 student(s) named Sam.", html);
        Assert.DoesNotContain("<table", html);
    }

    [Fact]
    public async Task TracingInConfigCollectsForTheViewer()
    {
        HttpClient client = Browser();
        string page = await client.GetStringAsync("/traced/Default.aspx");

        Assert.Contains("Saved 2 students.", page);
        Assert.DoesNotContain("<table", page);
        // The first viewer request returns the collected LoadStudents trace and the second returns
        // no rows, so reading the viewer clears what it showed.
        Assert.Equal(LoadStudentsTrace, TraceRows(await client.GetStringAsync("/traced/TraceNet.axd")));
        Assert.Empty(TraceRows(await client.GetStringAsync("/traced/TraceNet.axd")));
    }

    [Fact]
    public async Task TracingInConfigNumbersPast32767Calls()
    {
        // Each load traces 5 calls into the session until the viewer is asked: load 6554 passes serial 32767.
        HttpClient client = Browser();
        // 6553 loads make 32765 calls and load 6554 makes 32770, so each load beyond the short
        // range must still render its result.
        for (int load = 1; load <= 6554; load++)
            Assert.Contains("Saved 2 students.", await client.GetStringAsync("/traced/Default.aspx"));
    }

    [Fact]
    public async Task WebMethodTracedForEverySession()
    {
        var id = new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = "3" });
        var answer = await Browser().PostAsync("/traced/Service.asmx/GetStudent", id);
        Assert.Contains(">100</string>", await answer.Content.ReadAsStringAsync());

        // A fresh client with no cookies from the post still sees the GetById entry with Id=3.
        string viewer = await Browser().GetStringAsync("/traced/TraceNet.axd");
        Assert.Contains("<strong>StudentDAO.GetById()</strong>", viewer);
        Assert.Contains("Id=3", viewer);
    }
}
