/*
 * Acts as the shared client for every page test. One instance keeps a cookie-carrying HttpClient
 * plus the last page's HTML and final URL, and each Get or Post replaces both, so calls chain like
 * a browser session. Post rebuilds the form from the current HTML before applying changes, so it
 * must follow a Get. The reading helpers parse that HTML with regular expressions, while Sql and
 * Seed reach the database directly through the mariadb command-line client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the running site over HTTP as a browser does, and reads the database with the mariadb client.</summary>
public class PageClient
{
    /// <summary>
    /// SITE_URL overrides the site root; page paths are appended to it directly, so it must end
    /// with a slash.
    /// </summary>
    public static readonly string BaseUrl = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/Inventory/";
    /// <summary>
    /// Redirects are followed, so after a save that redirects, Html and Url describe the target
    /// page.
    /// </summary>
    private readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true });
    public string Html = "";
    public string Url = "";

    public PageClient Get(string pageAndQuery)
    {
        return Read(http.GetAsync(BaseUrl + pageAndQuery).Result);
    }

    /// <summary>Posts the page's form back with its fields as shown, the given changes, and __EVENTTARGET.</summary>
    public PageClient Post(string eventTarget, params (string Name, string Value)[] changes)
    {
        // Starting from the rendered fields sends back everything the page put in the form
        // unchanged, including ASP.NET's hidden state fields.
        var fields = Fields();
        foreach (var change in changes)
        {
            // A change replaces any field of the same name, except chk, whose values pile up so
            // several rows can be ticked at once. Fields never collects checkboxes, so chk is sent
            // only when given here.
            fields.RemoveAll(f => f.Key == change.Name && change.Name != "chk");
            fields.Add(new KeyValuePair<string, string>(change.Name, change.Value));
        }
        // __EVENTTARGET tells the ASP.NET page which control posted back; the search tests pass an
        // empty target.
        fields.RemoveAll(f => f.Key == "__EVENTTARGET");
        fields.Add(new KeyValuePair<string, string>("__EVENTTARGET", eventTarget));
        // The form goes to Url, the address the last response came from.
        return Read(http.PostAsync(Url, new FormUrlEncodedContent(fields)).Result);
    }

    private PageClient Read(HttpResponseMessage response)
    {
        Html = response.Content.ReadAsStringAsync().Result;
        // RequestMessage holds the last request after any redirect, so Url is the final address.
        Url = response.RequestMessage.RequestUri.ToString();
        // A non-200 response fails the test, with the page body as the message.
        Assert.True(response.StatusCode == HttpStatusCode.OK, Html);
        return this;
    }

    public List<KeyValuePair<string, string>> Fields()
    {
        var fields = new List<KeyValuePair<string, string>>();
        // Only named text and hidden inputs are collected; checkboxes, buttons and other input
        // types are left out.
        foreach (Match tag in Regex.Matches(Html, "<input[^>]*>"))
        {
            var type = Attr(tag.Value, "type");
            if (Attr(tag.Value, "name") != null && (type == "text" || type == "hidden"))
            {
                fields.Add(new KeyValuePair<string, string>(Attr(tag.Value, "name"), Attr(tag.Value, "value") ?? ""));
            }
        }
        // A select contributes its selected option, or its first option when none is marked, as a
        // browser would; a select with no options is skipped.
        foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]+)\".*?</select>", RegexOptions.Singleline))
        {
            var selected = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            var first = Regex.Match(select.Value, "<option[^>]*value=\"([^\"]*)\"");
            if (selected.Success || first.Success)
            {
                fields.Add(new KeyValuePair<string, string>(select.Groups[1].Value, WebUtility.HtmlDecode((selected.Success ? selected : first).Groups[1].Value)));
            }
        }
        // The leading line break is dropped because HTML ignores a newline right after the opening
        // textarea tag.
        foreach (Match area in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
        {
            fields.Add(new KeyValuePair<string, string>(area.Groups[1].Value, WebUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'))));
        }
        return fields;
    }

    private static string Attr(string tag, string name)
    {
        // Requiring whitespace before the name keeps name from matching inside a longer attribute
        // such as data-name.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    /// <summary>The opening tag of the element with this id.</summary>
    public string Tag(string id)
    {
        return Regex.Match(Html, "<[a-z]+[^>]*id=\"" + id + "\"[^>]*>").Value;
    }

    /// <summary>The text inside the element with this id (a span or a td).</summary>
    public string Text(string id)
    {
        // Captures text only up to the first tag, so an element with nested markup gives an empty
        // or partial string.
        return WebUtility.HtmlDecode(Regex.Match(Html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);
    }

    public string Value(string name)
    {
        // The last field with that name wins, matching how Post appends a change after removing
        // the old one; an unknown name gives null.
        return Fields().LastOrDefault(f => f.Key == name).Value;
    }

    public List<string> Options(string name)
    {
        var select = Regex.Match(Html, "<select name=\"" + name + "\".*?</select>", RegexOptions.Singleline).Value;
        // Returns option texts, not values, in page order; an unknown select gives an empty list.
        return Regex.Matches(select, ">([^<]*)</option>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
    }

    public bool Disabled(string id)
    {
        return Tag(id).Contains("disabled=\"disabled\"");
    }

    /// <summary>Runs SQL on the shop's database; the rows come back tab-separated, one a line.</summary>
    public static string Sql(string sql)
    {
        // -N drops the column header and -B prints tab-separated rows; pos is the database used.
        var start = new ProcessStartInfo("mariadb", "-N -B pos") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        using var process = Process.Start(start);
        process.StandardInput.Write(sql);
        // Closing stdin ends the client's input, so it runs the statements and exits.
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // A failed statement fails the test, with the client's error output as the message.
        Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd());
        // Trimming removes the final newline, so a query with no rows gives an empty string.
        return output.Trim();
    }

    /// <summary>The test's own staff, vendors, materials and units.</summary>
    public static void Seed()
    {
        // REPLACE makes the seed repeatable. Each material unit carries the default price the
        // entry row offers, for example 250 for T-RICE's Bag and 30 for its Kg.
        Sql(@"REPLACE INTO staffs VALUES (901, 'Somchai', 'Jaidee', 1, 1, 1), (902, 'Malee', 'Srisuk', 1, 0, 1);
REPLACE INTO vendorgroup VALUES (901, 1, 'Test Fresh Goods'), (902, 1, 'Test Dry Goods');
REPLACE INTO vendors VALUES (901, 901, 1, 'Test Farm Co', 2), (902, 901, 1, 'Test Fishery', 1), (903, 902, 1, 'Test Rice Mill', 0);
REPLACE INTO materials VALUES (901, 'T-RICE', 'Test Jasmine Rice', 1), (902, 'T-OIL', 'Test Palm Oil', 2), (903, 'T-SALT', 'Test Sea Salt', 0);
REPLACE INTO materialunit VALUES (901, 1, 'Bag', 250, 1), (901, 2, 'Kg', 30, 0), (902, 1, 'Bottle', 45, 1), (902, 3, 'Carton', 500, 0), (903, 1, 'Pack', 12, 1);");
    }

    /// <summary>
    /// Appended to page URLs; TemplateTests expects it at the very end of a redirected template
    /// URL.
    /// </summary>
    public const string Staff = "&StaffID=901&LangID=1";
}
