using System.Net;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens the running page (PAGE_URL, set by scripts/page) with one session, and posts its form
/// back as a browser does: hidden fields, each select's selected option, the checked radio and
/// the ticked boxes, with the changes a test makes.
/// </summary>
public class Browser
{
    static readonly string url = Environment.GetEnvironmentVariable("PAGE_URL") ?? "http://127.0.0.1:8080/newsalereportbyproduct.aspx";
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    public string Html = "";
    public HttpResponseMessage Response;

    public async Task Open(string query = "")
    {
        Response = await client.GetAsync(url + query);
        Html = await Response.Content.ReadAsStringAsync();
    }

    public async Task Post(Action<Dictionary<string, string>> change)
    {
        Dictionary<string, string> form = Form();
        change(form);
        Response = await client.PostAsync(url, new FormUrlEncodedContent(form));
        Html = await Response.Content.ReadAsStringAsync();
    }

    public Task Click(string button) => Post(f => f[button] = Attr(Tag("input", "name", button), "value"));
    public Task Target(string target, Action<Dictionary<string, string>> change = null) => Post(f => { f["__EVENTTARGET"] = target; change?.Invoke(f); });
    public Task Select(string list, string value) => Target(list, f => f[list] = value);
    public Task Radio(string id) => Target(id, f => f["periodType"] = id);

    /// <summary>Ticks the box of a check list that has this value, and posts back as it does.</summary>
    public Task Tick(string list, string value)
    {
        string name = Attr(Boxes(list).First(b => Attr(b, "value") == value), "name");
        return Target(name, f => f[name] = value);
    }

    public Dictionary<string, string> Form()
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
        {
            string type = Attr(input.Value, "type"), name = Attr(input.Value, "name");
            if (name != null && (type == "hidden" || (type is "radio" or "checkbox" && input.Value.Contains("checked=\"checked\""))))
                form[name] = Attr(input.Value, "value");
        }
        foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
        {
            string[] options = Regex.Matches(select.Value, "<option[^>]*>").Select(o => o.Value).ToArray();
            form[select.Groups[1].Value] = Attr(options.FirstOrDefault(o => o.Contains("selected=\"selected\"")) ?? options.First(), "value");
        }
        return form;
    }

    /// <summary>The options of a select as "value=text", or null when the select is not shown.</summary>
    public string[] Options(string select)
    {
        Match m = Regex.Match(Html, "<select name=\"" + Regex.Escape(select) + "\".*?</select>", RegexOptions.Singleline);
        return m.Success ? Regex.Matches(m.Value, "<option[^>]*value=\"([^\"]*)\">([^<]*)</option>").Select(o => o.Groups[1].Value + "=" + WebUtility.HtmlDecode(o.Groups[2].Value)).ToArray() : null;
    }

    public string Selected(string select) => Form()[select];

    /// <summary>The labels of a check list, with a "*" after those ticked.</summary>
    public string[] Items(string list) =>
        Regex.Matches(Html, "(<input[^>]*name=\"" + Regex.Escape(list) + "\\$[^>]*>)<label[^>]*>([^<]*)</label>")
            .Select(m => WebUtility.HtmlDecode(m.Groups[2].Value) + (m.Groups[1].Value.Contains("checked=\"checked\"") ? "*" : "")).ToArray();

    public string Text(string id) => WebUtility.HtmlDecode(Regex.Match(Html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);

    /// <summary>Each row of the report's table as its cells' text joined by "|".</summary>
    public static string[] Rows(string html) =>
        Regex.Matches(html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline)
            .Select(r => string.Join("|", Regex.Matches(r.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>").Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]*>", ""))))).ToArray();

    public string Report => Regex.Match(Html, "<div id=\"showReport\">(.*?)</div>\\s*<span id=\"lbError\"", RegexOptions.Singleline).Groups[1].Value;

    IEnumerable<string> Boxes(string list) => Regex.Matches(Html, "<input[^>]*name=\"" + Regex.Escape(list) + "\\$[^>]*>").Select(m => m.Value);
    string Tag(string tag, string attr, string value) => Regex.Match(Html, "<" + tag + "[^>]*" + attr + "=\"" + Regex.Escape(value) + "\"[^>]*>").Value;
    static string Attr(string tag, string name)
    {
        Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}
