// Stand-in for the Android web view behind a Forms WebView: loads its source over HTTP, raises Navigating (cancellable) and Navigated, keeps the page as text with its links, fields and buttons; runs the page's scripts and those the app evaluates (WebScript; a page's height is measured from its lines).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class WebPage : IWebViewDelegate
    {
        static readonly ConditionalWeakTable<WebView, WebPage> Pages = new ConditionalWeakTable<WebView, WebPage>();
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        static readonly Regex Tokens = new Regex(@"<(/?)([a-zA-Z0-9]+)([^>]*)>|([^<]+)");
        static readonly HashSet<string> Blocks = new HashSet<string> { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "br", "tr", "li", "table", "form", "label", "ul", "ol", "section" };

        const int LineHeight = 20;

        readonly WebView _view;
        readonly List<string> _history = new List<string>();
        int _loads;
        WebScript _script;

        /// <summary>A piece of a page's line: text, or a link, field or button the user can act on.</summary>
        internal sealed class Part
        {
            public string Text;
            public Action Tap;
            public Field Field;
        }

        internal sealed class Field
        {
            public string Name;
            public string Value;
            public bool Hidden;
        }

        WebPage(WebView view)
        {
            _view = view;
            view.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Device.BeginInvokeOnMainThread(Load);
            };
            // A script that measures the page's height is answered from its lines (no page is drawn); others run in the page.
            view.EvaluateJavaScriptRequested += script => Task.FromResult(script.Contains("offsetHeight") ? (Lines.Count * LineHeight).ToString() : _script?.Evaluate(script));
            view.GoBackRequested += (sender, e) =>
            {
                if (_history.Count < 2)
                    return;
                _history.RemoveAt(_history.Count - 1);
                Navigate(_history[_history.Count - 1], null, WebNavigationEvent.Back);
            };
            // The page starts loading once the view is laid out, as on a phone.
            Device.BeginInvokeOnMainThread(Load);
        }

        /// <summary>The address shown (null while none).</summary>
        public string Url { get; private set; }

        /// <summary>The page's text lines (empty while it loads).</summary>
        public List<List<Part>> Lines { get; private set; } = new List<List<Part>>();

        /// <summary>The page of <paramref name="view"/>, made (and its source loaded) the first time the renderer meets the view.</summary>
        public static WebPage Of(WebView view) => Pages.GetValue(view, v => new WebPage(v));

        void Load() => _view.Source?.Load(this);

        public void LoadUrl(string url) => Navigate(url, null, WebNavigationEvent.NewPage);

        public void LoadHtml(string html, string baseUrl)
        {
            Url = baseUrl;
            Show(html);
            ((IWebViewController)_view).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, _view.Source, baseUrl, WebNavigationResult.Success));
        }

        // A page starts: the app may stop it (Navigating's Cancel); else it is fetched, a redirection being a new start.
        void Navigate(string url, HttpContent form, WebNavigationEvent kind)
        {
            if (string.IsNullOrEmpty(url))
                return;
            var starting = new WebNavigatingEventArgs(kind, _view.Source, url);
            ((IWebViewController)_view).SendNavigating(starting);
            if (starting.Cancel)
                return;
            int load = ++_loads;
            Fetch(url, form).ContinueWith(fetched => Device.BeginInvokeOnMainThread(() =>
            {
                if (load != _loads)
                    return;
                if (!fetched.IsFaulted && fetched.Result.Location != null)
                {
                    Navigate(fetched.Result.Location, null, kind);
                    return;
                }
                bool success = !fetched.IsFaulted && fetched.Result.Ok;
                Url = url;
                Show(fetched.IsFaulted ? "<p>Page inaccessible</p>" : fetched.Result.Html);
                if (kind != WebNavigationEvent.Back && kind != WebNavigationEvent.Refresh)
                    _history.Add(url);
                ((IWebViewController)_view).CanGoBack = _history.Count > 1;
                ((IWebViewController)_view).SendNavigated(new WebNavigatedEventArgs(kind, _view.Source, url, success ? WebNavigationResult.Success : WebNavigationResult.Failure));
            }));
        }

        static async Task<(bool Ok, string Location, string Html)> Fetch(string url, HttpContent form)
        {
            using (HttpResponseMessage response = form == null ? await Http.GetAsync(url) : await Http.PostAsync(url, form))
            {
                // After a redirect the next request is always a GET without the form, even for 307
                // and 308, where a browser sends the POST and its body again.
                Uri location = (int)response.StatusCode / 100 == 3 ? response.Headers.Location : null;
                return (response.IsSuccessStatusCode, location == null ? null : new Uri(new Uri(url), location).ToString(), await response.Content.ReadAsStringAsync());
            }
        }

        // The page as lines of text; links, fields and buttons kept with what a touch on them does.
        void Show(string html)
        {
            var lines = new List<List<Part>>();
            var line = new List<Part>();
            var label = new StringBuilder();
            List<Field> form = null;
            string action = null, method = null, href = null, button = null;
            bool inLabel = false;
            void Flush()
            {
                if (label.Length > 0)
                    line.Add(new Part { Text = label.ToString().Trim() });
                label.Clear();
                if (line.Count > 0)
                    lines.Add(line);
                line = new List<Part>();
            }
            // Only inline script bodies run here: a script with a src attribute gives an empty
            // body, whereas a browser fetches that file and runs it.
            _script = new WebScript(Regex.Matches(html ?? "", @"<script\b[^>]*>(.*?)</script>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Select(m => m.Groups[1].Value),
                Resolve, () => Navigate(Url, null, WebNavigationEvent.Refresh));
            html = Regex.Replace(html ?? "", @"<(script|style|head)\b.*?</\1>|<!.*?>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            foreach (Match token in Tokens.Matches(html))
            {
                if (token.Groups[4].Success)
                {
                    string text = Regex.Replace(WebUtility.HtmlDecode(token.Value), @"\s+", " ");
                    if (button != null)
                        button += text;
                    else if (inLabel)
                        label.Append(text);
                    else if (text.Trim().Length > 0)
                        line.Add(new Part { Text = text.Trim(), Tap = href == null ? null : Go(href) });
                    continue;
                }
                string tag = token.Groups[2].Value.ToLowerInvariant(), attributes = token.Groups[3].Value;
                bool closing = token.Groups[1].Value == "/";
                if (Blocks.Contains(tag))
                    Flush();
                // Only input and button elements become fields or buttons. Select and textarea are
                // not kept as fields, unlike in a browser, and a textarea's text shows as plain
                // text.
                switch (tag)
                {
                    case "label":
                        inLabel = !closing;
                        break;
                    case "a":
                        href = closing ? null : Attribute(attributes, "href") ?? "";
                        break;
                    case "form":
                        form = closing ? null : new List<Field>();
                        action = Attribute(attributes, "action");
                        method = Attribute(attributes, "method");
                        break;
                    case "input":
                        string type = Attribute(attributes, "type")?.ToLowerInvariant();
                        var field = new Field { Name = Attribute(attributes, "name"), Value = Attribute(attributes, "value") ?? "", Hidden = type == "hidden" };
                        if (type == "submit")
                        {
                            // The submit input's own name and value are not sent, unlike in a
                            // browser, which adds the clicked button's pair to the form data.
                            line.Add(new Part { Text = field.Value, Tap = Submit(form, action, method) });
                            break;
                        }
                        // Every field joins the form, so a checkbox or radio is sent with its
                        // value whether it is set or not, whereas a browser sends only checked
                        // ones.
                        form?.Add(field);
                        if (field.Hidden)
                            break;
                        line.Add(new Part { Text = label.ToString().Trim() is string named && named.Length > 0 ? named : Attribute(attributes, "placeholder") ?? field.Name, Field = field });
                        label.Clear();
                        break;
                    case "button":
                        if (!closing)
                            button = "";
                        else if (button != null)
                        {
                            line.Add(new Part { Text = button.Trim(), Tap = Submit(form, action, method) });
                            button = null;
                        }
                        break;
                }
            }
            Flush();
            Lines = lines;
        }

        Action Go(string href) => () => Navigate(Resolve(href), null, WebNavigationEvent.NewPage);

        string Resolve(string target) => Url != null && Uri.TryCreate(new Uri(Url), target, out Uri resolved) ? resolved.ToString() : target;

        Action Submit(List<Field> form, string action, string method)
        {
            if (form == null)
                return () => { };
            return () =>
            {
                string target = Resolve(action ?? Url);
                var values = form.Where(f => f.Name != null).Select(f => new KeyValuePair<string, string>(f.Name, f.Value)).ToList();
                if (string.Equals(method, "post", StringComparison.OrdinalIgnoreCase))
                    Navigate(target, new FormUrlEncodedContent(values), WebNavigationEvent.NewPage);
                else
                    Navigate(target.Split('?')[0] + "?" + string.Join("&", values.Select(v => WebUtility.UrlEncode(v.Key) + "=" + WebUtility.UrlEncode(v.Value))), null, WebNavigationEvent.NewPage);
            };
        }

        static string Attribute(string attributes, string name)
        {
            Match found = Regex.Match(attributes, @"\b" + name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            return found.Success ? WebUtility.HtmlDecode(found.Groups[1].Success ? found.Groups[1].Value : found.Groups[2].Success ? found.Groups[2].Value : found.Groups[3].Value) : null;
        }
    }
}
