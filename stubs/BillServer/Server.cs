// Stand-in for the app's back end: ASP.NET Core host and routes (REST API, memo API, address lookup, pages).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    /// <summary>A business refusal: the answer carries CR = Code, MSGERR and, if any, DONNEES.</summary>
    public class Refus : Exception
    {
        public int Code { get; }
        public JToken Data { get; }
        public Refus(int code, string message, JToken data = null) : base(message) { Code = code; Data = data; }
    }

    /// <summary>One request: its JSON body, the caller's session, store and card.</summary>
    public class Ctx
    {
        public Store Store;
        public JObject Req;
        public JObject Session;
        public string Token;
        public string BaseUrl;
        public IFormFileCollection Files;
        public JObject Magasin => Store.Magasin(Session);
        public JObject Carte => Store.Carte(Session);
        public string S(string name) => (string)Req[name];
        /// <summary>The card, or the refusal of a request that needs one.</summary>
        public JObject CarteRequise => Carte ?? throw new Refus(10, "Aucune carte de fidélité n'est associée à cet appareil.");
    }

    public class Server : IDisposable
    {
        /// <summary>The development key that replaces the app's withheld authentication key (see README).</summary>
        public const string AuthKey = "xJ3J5SGRZ7LSWJ2g/hvtOts8axKg8hStxfhmm3lEhIU=";

        readonly WebApplication _app;
        public Store Store { get; private set; }
        public IEnumerable<string> Urls => _app.Urls;

        Server(WebApplication app, Store store) { _app = app; Store = store; }

        /// <summary>Starts the server on the given URLs with a fresh state seeded from data/.</summary>
        public static Server Start(params string[] urls)
        {
            // No watching of config files: each watch takes one of the machine's few inotify instances.
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory, Args = new[] { "--hostBuilder:reloadConfigOnChange=false" } });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(urls);
            var app = builder.Build();
            var server = new Server(app, Store.Load(DataFolder));
            server.Map();
            app.StartAsync().GetAwaiter().GetResult();
            return server;
        }

        static string DataFolder => Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>Drops every change: the state is seeded again from data/.</summary>
        public void Reset() => Store = Store.Load(DataFolder);

        public void Dispose() => _app.StopAsync().GetAwaiter().GetResult();

        /// <summary>Blocks until the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public void WaitForShutdown() => _app.WaitForShutdownAsync().GetAwaiter().GetResult();

        void Map()
        {
            _app.MapPost("/Mobile/api/Authentification/Authentifier", ctx => Reply(ctx, Authenticate));
            _app.MapPost("/Mobile/api/Authentification/RecupererMagasinsPublic",
                ctx => Reply(ctx, c => Store.Answer("MAGASINS", Store.Global["LISTE_MAGASINS"], (long?)c.Req["CRC"] ?? 0, (long?)c.Req["TIMESTAMP_DONNEE"])));
            _app.MapMethods("/Mobile/api/Services/{code}", new[] { "GET", "POST" }, ctx => Reply(ctx, c => Services.Call((string)ctx.Request.RouteValues["code"], c)));
            // The memo API sits under the URL_SITE_MEMO that LISTE_MEMO hands out; terminal mode uses the host's root.
            foreach (var memoBase in new[] { "/Memo/api", "" })
            {
                _app.MapPost(memoBase + "/Memo/Synchroniser", ctx => Reply(ctx, Memo.Synchronize, envelope: false));
                _app.MapPost(memoBase + "/Suggestion/Recuperer", ctx => Reply(ctx, Memo.Suggest, envelope: false));
            }
            _app.MapGet("/search/", ctx => Reply(ctx, c => Pages.Addresses(c, ctx.Request.Query["q"]), envelope: false));
            Pages.Map(_app, this);
            Payment.Map(_app, this);
        }

        /// <summary>Reads the request, runs the handler under the state's lock and writes its JSON.</summary>
        async Task Reply(HttpContext http, Func<Ctx, JToken> handler, bool envelope = true)
        {
            var c = new Ctx { Store = Store, BaseUrl = $"{http.Request.Scheme}://{http.Request.Host}", Req = new JObject() };
            if (http.Request.HasFormContentType)
            {
                var form = await http.Request.ReadFormAsync();
                c.Files = form.Files;
                foreach (var field in form) c.Req[field.Key] = field.Value.ToString();
            }
            else if (http.Request.ContentLength != 0)
            {
                var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
                if (body.TrimStart().StartsWith("{"))
                    c.Req = JsonConvert.DeserializeObject<JObject>(body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            }
            c.Token = (string)c.Req["JETON"] ?? (string)c.Req["sToken"] ?? http.Request.Query["jeton"].FirstOrDefault();
            JToken answer;
            lock (Store.Lock)
            {
                c.Session = Store.Session(c.Token);
                try
                {
                    answer = handler(c);
                    if (envelope && answer is not JValue { Value: byte[] } && !(answer is JObject o && o["CR"] != null))
                        answer = new JObject { ["CR"] = 0, ["MSGERR"] = null, ["DONNEES"] = answer };
                }
                catch (Refus r)
                {
                    answer = new JObject { ["CR"] = r.Code, ["MSGERR"] = r.Message, ["DONNEES"] = r.Data };
                }
                catch (Exception e) when (envelope && e is InvalidCastException or NullReferenceException or FormatException or ArgumentException)
                {
                    // A request the server cannot read: the app's technical error code.
                    answer = new JObject { ["CR"] = 90, ["MSGERR"] = "Une erreur technique est survenue.", ["DONNEES"] = null };
                }
            }
            if (answer is JValue { Value: byte[] bytes })
            {
                http.Response.ContentType = "application/octet-stream";
                await http.Response.Body.WriteAsync(bytes);
                return;
            }
            http.Response.ContentType = "application/json; charset=utf-8";
            // A "~/…" address of the data is served by this server: it takes the caller's own host.
            await http.Response.WriteAsync((answer?.ToString(Formatting.None) ?? "null").Replace("\"~/", $"\"{c.BaseUrl}/"));
        }

        /// <summary>
        /// Sign-in: decrypts the payload with the development key, opens (or renews) the device's
        /// session on the asked store, and answers the token, the store's reference and the
        /// referentials asked for.
        /// </summary>
        JToken Authenticate(Ctx c)
        {
            JObject payload;
            try
            {
                using var aes = Aes.Create();
                aes.Key = Convert.FromBase64String(AuthKey);
                aes.IV = Convert.FromBase64String(c.S("IV"));
                var plain = aes.DecryptCbc(Convert.FromBase64String(c.S("DATA")), aes.IV);
                payload = JObject.Parse(Encoding.UTF8.GetString(plain));
            }
            catch (Exception)
            {
                throw new Refus(1, "Authentification refusée.");
            }
            var token = (string)payload["JETON"] ?? c.Token;
            if (Store.Session(token) == null) token = Guid.NewGuid().ToString("N");
            var session = Store.Session(token) ?? new JObject { ["NO_CARTE"] = null, ["PARAMETRES"] = Store.Global["PARAMETRES_DEFAUT"]?.DeepClone() };
            var magasinId = (string)payload["NO_MAGASIN"];
            if (string.IsNullOrEmpty(magasinId)) magasinId = (string)session["NO_MAGASIN"] ?? (string)Store.Global["MAGASIN_DEFAUT"];
            if (Store.Magasins[magasinId] == null) throw new Refus(2, $"Le magasin {magasinId} est inconnu.");
            session["NO_MAGASIN"] = magasinId;
            session["NO_MACHINE"] = payload["NO_MACHINE"];
            if ((string)payload["NO_CARTE_FIDELITE"] is string carte && Store.Cartes[carte] != null) session["NO_CARTE"] = carte;
            Store.Sessions[token] = session;
            c.Token = token;
            c.Session = session;
            return new JObject
            {
                ["CR"] = 0, ["MSGERR"] = null, ["JETON"] = token,
                ["NO_MAGASIN_REFERENCE"] = Store.Magasins[magasinId]["MON_MAGASIN"]?["NO_MAGASIN_REFERENCE"],
                ["DONNEES"] = Referentials(c, payload["LISTE_REFERENTIEL"] as JObject),
            };
        }

        /// <summary>
        /// ReferentialsData for a ReferentialList: each asked key whose CRC or timestamp differs
        /// from the one sent gets {CRC, TIMESTAMP_DONNEE, DONNEES}.
        /// </summary>
        public static JObject Referentials(Ctx c, JObject asked)
        {
            var data = new JObject();
            foreach (var p in asked?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                if (p.Value is not JObject sent) continue;
                var answer = Services.CrcAnswer(p.Name, c, (long?)sent["CRC"] ?? 0, (long?)sent["TIMESTAMP_DONNEE"]);
                if (answer["DONNEES"].Type != JTokenType.Null || (int)answer["CRC"] != ((long?)sent["CRC"] ?? 0))
                    data[p.Name] = new JObject { ["CRC"] = answer["CRC"], ["TIMESTAMP_DONNEE"] = answer["TIMESTAMP_DONNEE"], ["DONNEES"] = answer["DONNEES"] };
            }
            return data;
        }
    }
}
