/*
 * Test helpers that drive the running site over HTTP the way a browser does, and that set up or
 * remove database rows directly. Web builds a client that keeps cookies and logs it in through the
 * login page. FormPage wraps each response and scrapes its input, select and textarea values into
 * Fields, so a test can change a few of them and post the whole form back, which gives the next
 * FormPage. Every request blocks on Result. Insert and RemoveCabinet each open their own data
 * context, while Bind writes through a context the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using NorneRia.Classes;

namespace NorneRia.Tests
{
    /// <summary>The started site, reached as a browser reaches it: GET a page, then post its form back.</summary>
    internal static class Web
    {
        /// <summary>
        /// The site must already be listening on this loopback port before any test sends a
        /// request.
        /// </summary>
        internal static readonly Uri Address = new Uri("http://127.0.0.1:8080/");

        internal static HttpClient Client(CookieContainer cookies = null)
        {
            // The cookie container carries the session cookies between requests, and passing one
            // in lets several clients share them. Redirects are followed, so a FormPage's Url is
            // the final page that was reached.
            HttpClientHandler handler = new HttpClientHandler { CookieContainer = cookies ?? new CookieContainer(), AllowAutoRedirect = true };
            return new HttpClient(handler) { BaseAddress = Address, Timeout = TimeSpan.FromSeconds(120) };
        }

        /// <summary>A client logged in as the seeded administrator.</summary>
        internal static HttpClient Admin(CookieContainer cookies = null)
        {
            HttpClient client = Client(cookies);
            FormPage login = FormPage.Get(client, "Login.aspx");
            // The login cookie lands in the handler's container, which is why the returned client
            // is already logged in.
            login.Set("Login1$UserName", "admin").Set("Login1$Password", "admin").Post("Login1$LoginButton");
            return client;
        }
    }

    /// <summary>Rows the tests make and remove through the site's own data context.</summary>
    internal static class Rows
    {
        internal static T Insert<T>(T row) where T : class
        {
            // The caller gets back the same instance it passed in, so any values the context
            // writes into the row on submit can be read from it.
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                db.GetTable<T>().InsertOnSubmit(row);
                db.SubmitChanges();
                return row;
            }
        }

        /// <summary>Binds each key chain to the key conductor at the slot of the same index.</summary>
        internal static void Bind(KCDataDataContext db, KeyConductor kc, KeyChain[] chains, params int[] slots)
        {
            // The loop runs over slots, so chains must have at least as many entries as slots.
            // Extra chains are ignored, and a shorter array throws before anything is written.
            for (int i = 0; i < slots.Length; i++)
                db.Bound_KeyConductor_KeyChains.InsertOnSubmit(new Bound_KeyConductor_KeyChain { KeyConductor_ID = kc.ID, KeyChain_ID = chains[i].ID, Slot = slots[i] });
            db.SubmitChanges();
        }

        /// <summary>Deletes the key conductor and the key chains (their bindings go with them).</summary>
        internal static void RemoveCabinet(KeyConductor kc, KeyChain[] chains)
        {
            using (KCDataDataContext db = WebHelpers.CreateDataContext())
            {
                // ExecuteCommand runs each delete at once with ID as a parameter, so no
                // SubmitChanges call is needed.
                db.ExecuteCommand("DELETE FROM [dbo].[KeyConductor] WHERE [ID] = {0}", kc.ID);
                foreach (KeyChain chain in chains)
                    db.ExecuteCommand("DELETE FROM [dbo].[KeyChain] WHERE [ID] = {0}", chain.ID);
            }
        }
    }

    /// <summary>A page's HTML and the values of its form fields, as a browser would send them back.</summary>
    internal class FormPage
    {
        private readonly HttpClient client;
        internal readonly string Url;
        internal readonly string Html;
        internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

        private FormPage(HttpClient client, HttpResponseMessage response)
        {
            this.client = client;
            Url = response.RequestMessage.RequestUri.ToString();
            Html = response.Content.ReadAsStringAsync().Result;
            Status = (int)response.StatusCode;
            foreach (Match input in Regex.Matches(Html, @"<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = Attr(input.Value, "name"), type = Attr(input.Value, "type") ?? "text";
                if (name == null || type == "submit" || type == "image" || type == "button") continue;
                // A browser leaves out unchecked boxes and radios. A checked checkbox without a
                // value sends "on". When a radio group has more than one checked match, the later
                // one overwrites the earlier.
                if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(input.Value, @"\schecked", RegexOptions.IgnoreCase)) continue;
                Fields[name] = WebUtility.HtmlDecode(Attr(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            foreach (Match select in Regex.Matches(Html, @"<select[^>]*>.*?</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                MatchCollection options = Regex.Matches(select.Value, @"<option[^>]*>", RegexOptions.IgnoreCase);
                // If no option is marked selected, the first option is used, as a single select
                // shows it. A select with no options is skipped.
                Match chosen = options.Cast<Match>().FirstOrDefault(o => o.Value.Contains("selected")) ?? options.Cast<Match>().FirstOrDefault();
                if (chosen != null) Fields[Attr(select.Value, "name")] = WebUtility.HtmlDecode(Attr(chosen.Value, "value"));
            }
            // The field's value is the text between the tags.
            foreach (Match area in Regex.Matches(Html, @"<textarea[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                Fields[Attr(area.Value, "name")] = WebUtility.HtmlDecode(area.Groups[1].Value);
        }

        internal int Status { get; private set; }

        private static string Attr(string tag, string name)
        {
            // Only double-quoted values are found. For example, Attr of <input name="a$b"> for
            // "name" gives "a$b". The leading \s keeps "data-name" from matching "name".
            Match m = Regex.Match(tag, @"\s" + name + @"=""([^""]*)""", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        internal static FormPage Get(HttpClient client, string url)
        {
            return new FormPage(client, client.GetAsync(url).Result);
        }

        internal FormPage Set(string name, string value)
        {
            // An unknown name is added as a new field, and returning this lets calls be chained.
            Fields[FieldName(name)] = value;
            return this;
        }

        internal FormPage Unset(string name)
        {
            Fields.Remove(FieldName(name));
            return this;
        }

        /// <summary>The full name of the field whose name is or ends with the given one ("$txtName").</summary>
        internal string FieldName(string name)
        {
            if (Fields.ContainsKey(name)) return name;
            // This scans every name attribute in the HTML, buttons included. For "txtName" a name
            // ending in "$txtName" such as "ctl00$Main$txtName" wins first, then any plain suffix
            // match, and otherwise the name is used unchanged.
            string[] names = Regex.Matches(Html, @"\sname=""([^""]*)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            return names.FirstOrDefault(n => n.EndsWith("$" + name)) ?? names.FirstOrDefault(n => n.EndsWith(name)) ?? name;
        }

        /// <summary>Posts the form back as a click on the named submit button (or none).</summary>
        internal FormPage Post(string button = null)
        {
            // Posting a copy leaves Fields untouched, so the same page can be posted again with
            // another button.
            Dictionary<string, string> form = new Dictionary<string, string>(Fields);
            // The clicked button's name is sent with the value x, as a browser sends only the
            // submit button that was clicked.
            if (button != null) form[FieldName(button)] = "x";
            return Send(form);
        }

        /// <summary>Posts the form back as the __doPostBack(target, argument) of a link or auto-postback control.</summary>
        internal FormPage PostBack(string target, string argument = "")
        {
            Dictionary<string, string> form = new Dictionary<string, string>(Fields);
            // A target that already contains $ is taken as the full name. Otherwise it is resolved
            // through FieldName.
            form["__EVENTTARGET"] = target.Contains("$") ? target : FieldName(target);
            form["__EVENTARGUMENT"] = argument;
            return Send(form);
        }

        /// <summary>Posts the form back as a click on an image button.</summary>
        internal FormPage ClickImage(string button)
        {
            Dictionary<string, string> form = new Dictionary<string, string>(Fields);
            // A browser sends the click coordinates of an image button as name.x and name.y, and
            // 1,1 stands in for the click.
            form[FieldName(button) + ".x"] = "1";
            form[FieldName(button) + ".y"] = "1";
            return Send(form);
        }

        private FormPage Send(Dictionary<string, string> form)
        {
            // If the page has no form action, the value is empty and the post goes back to the
            // current Url. A relative action is resolved against Url.
            string action = Regex.Match(Html, @"<form[^>]*action=""([^""]*)""").Groups[1].Value;
            Uri target = new Uri(new Uri(Url), WebUtility.HtmlDecode(action));
            // UrlEncode turns spaces into +, which matches the encoding of
            // application/x-www-form-urlencoded.
            string body = string.Join("&", form.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            return new FormPage(client, client.PostAsync(target, new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result);
        }
    }
}
