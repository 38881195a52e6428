// Stand-in for the Android web view's JavaScript: the page's own scripts run in a Jint engine (with fetch over HTTP and location.reload), and so do those the app evaluates.
using System;
using System.Net.Http;
using Jint;
using Jint.Native;
using Jint.Native.Json;
using Jint.Runtime;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class WebScript
    {
        static readonly HttpClient Http = new HttpClient();

        readonly Engine _engine = new Engine();

        /// <param name="scripts">The page's scripts, run in order as the page loads (one that fails is left, as a browser does).</param>
        /// <param name="resolve">Makes an address of the page absolute.</param>
        /// <param name="reload">Loads the page again.</param>
        public WebScript(System.Collections.Generic.IEnumerable<string> scripts, Func<string, string> resolve, Action reload)
        {
            var location = new JsObject(_engine);
            location.Set("reload", JsValue.FromObject(_engine, reload));
            _engine.SetValue("location", location);
            _engine.SetValue("fetch", new Func<string, JsValue, JsValue>((url, options) => Fetch(resolve(url), options)));
            foreach (string script in scripts)
                Run(() => _engine.Execute(script));
        }

        /// <summary>What the app evaluates: its result as JSON, as Android's evaluateJavascript answers ("null" for none or an error).</summary>
        public string Evaluate(string script)
        {
            string json = null;
            Run(() =>
            {
                JsValue result = new JsonSerializer(_engine).Serialize(_engine.Evaluate(script));
                _engine.Advanced.ProcessTasks();
                json = result.IsUndefined() ? null : result.ToString();
            });
            return json ?? "null";
        }

        // A request of the page: its promise settles on the main thread once the answer is in.
        JsValue Fetch(string url, JsValue options)
        {
            var promise = _engine.Advanced.RegisterPromise();
            string method = options.IsObject() && options.AsObject().Get("method") is JsValue given && given.IsString() ? given.AsString() : "GET";
            Http.SendAsync(new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), url)).ContinueWith(sent => Device.BeginInvokeOnMainThread(() =>
            {
                Run(() =>
                {
                    if (sent.IsFaulted)
                    {
                        promise.Reject(new JsString("Failed to fetch " + url));
                    }
                    else
                    {
                        var response = new JsObject(_engine);
                        response.Set("ok", sent.Result.IsSuccessStatusCode);
                        response.Set("status", (int)sent.Result.StatusCode);
                        promise.Resolve(response);
                    }
                    _engine.Advanced.ProcessTasks();
                });
            }));
            return promise.Promise;
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) when (e is JavaScriptException || e is Acornima.ParseErrorException) { }
        }
    }
}
