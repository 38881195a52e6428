/*
 * Exercises the shared app core against a local HTTP listener, where each test queues answers in
 * order before making its call. The constructor resets the app's shared state and points the
 * service list at the listener, so listed descriptors resolve to the listener URL plus their code.
 * The listener records each JSON request body in arrival order. That record lets tests check the
 * envelope the client sent, such as the CRC it passed back. Dispose closes the listener, which
 * also ends its serving loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bill.Models.Coupons;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Bill.Tests
{
    /// <summary>
    /// Rules of the shared core: the CRC cache, the service list, the HTTP envelope and its
    /// errors, links to screens, URL templates. Each test runs on a fresh device and a local
    /// listener that answers what the test scripts.
    /// </summary>
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own port, answer
        /// queue and request list.
        /// </summary>
        readonly Listener _server = new Listener();

        public CoreTests()
        {
            AppWorld.Fresh();
            // Three codes are listed here: GET_VERSION_SERVEUR and VERIFIER_BON are active, HOME
            // is listed but inactive. Any other code, such as LISTE_BONS, stays unlisted, and the
            // service-list theory relies on that to get a null URL.
            ServiceDescriptor.SetBaseUrls(new List<ListeServicesItem>
            {
                new ListeServicesItem { Code = "GET_VERSION_SERVEUR", Url = _server.Url + "GET_VERSION_SERVEUR", IsActive = true },
                new ListeServicesItem { Code = "VERIFIER_BON", Url = _server.Url + "VERIFIER_BON", IsActive = true },
                new ListeServicesItem { Code = "HOME", Url = _server.Url + "HOME", IsActive = false },
            });
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Resolved on each access rather than kept in a field, so it gives whatever instance the
        /// dependency service holds after the constructor's reset.
        /// </summary>
        static CRCCacheService Crc => DependencyService.Get<CRCCacheService>();

        [Fact]
        public async Task CachedDataIsReturnedAndFetchedAgainOnlyWhenTheServerCrcOrTimestampDiffers()
        {
            var version = ServiceDescriptor.GET_VERSION_SERVEUR;
            // Answers are written with single quotes, which Answer turns into double quotes. CR 0
            // is the success code, DONNEES the payload and CRC the server's checksum.
            _server.Answer("{'CR':0,'DONNEES':'v1','CRC':7}");
            Assert.Equal("v1", await Crc.GetOrFetchAsync<string>(version, CancellationToken.None));
            Assert.Equal("v1", await Crc.GetOrFetchAsync<string>(version, CancellationToken.None));
            // The second GetOrFetchAsync is served from the cache, so only one request goes out.
            // That request sent CRC 0 because nothing was cached yet.
            Assert.Single(_server.Requests);
            Assert.Equal(0, (long)_server.Requests[0]["CRC"]);

            // A null DONNEES with the unchanged CRC 7 keeps the cached v1. The second request
            // shows that the client now sends the stored CRC 7.
            _server.Answer("{'CR':0,'DONNEES':null,'CRC':7}");
            Assert.Equal("v1", await Crc.FetchAsync<string>(version, CancellationToken.None));
            Assert.Equal(7, (long)_server.Requests[1]["CRC"]);

            _server.Answer("{'CR':0,'DONNEES':'v2','CRC':8}");
            Assert.Equal("v2", await Crc.FetchAsync<string>(version, CancellationToken.None));
            // The CRC stays 8 as before, but a new TIMESTAMP_DONNEE of 100 is enough for v3 to
            // replace v2.
            _server.Answer("{'CR':0,'DONNEES':'v3','CRC':8,'TIMESTAMP_DONNEE':100}");
            Assert.Equal("v3", await Crc.FetchAsync<string>(version, CancellationToken.None));
            Assert.Equal("v3", await Crc.GetOrFetchAsync<string>(version, CancellationToken.None));
            // Four requests in total: the first fetch plus three FetchAsync calls, while both
            // cache hits added none.
            Assert.Equal(4, _server.Requests.Count);
        }

        /// <summary>
        /// Three failing shapes: a non-zero CR, an HTTP 500 with an empty body, and a body that is
        /// not JSON.
        /// </summary>
        [Theory]
        [InlineData(200, "{'CR':90,'MSGERR':'panne'}")]
        [InlineData(500, "")]
        [InlineData(200, "pas du json")]
        public async Task AFailedFetchGivesNothingAndKeepsTheCache(int status, string answer)
        {
            var version = ServiceDescriptor.GET_VERSION_SERVEUR;
            _server.Answer("{'CR':0,'DONNEES':'v1','CRC':7}");
            // Seeds the cache with v1 so the failing fetch can be shown to leave it in place.
            await Crc.FetchAsync<string>(version, CancellationToken.None);

            _server.Answer(answer, status);
            // The failure makes FetchAsync return null rather than throw, and Get still reads the
            // v1 stored before.
            Assert.Null(await Crc.FetchAsync<string>(version, CancellationToken.None));
            Assert.Equal("v1", await Crc.Get<string>(version));
        }

        [Fact]
        public async Task OfflineAFetchThrowsNoConnectionAndTheCacheStillAnswers()
        {
            _server.Answer("{'CR':0,'DONNEES':'v1','CRC':7}");
            await Crc.FetchAsync<string>(ServiceDescriptor.GET_VERSION_SERVEUR, CancellationToken.None);

            // With the device offline, a forced fetch throws NoConnectionException.
            // GetOrFetchAsync still answers v1 from the cache without reaching the network.
            DeviceHost.Online = false;
            await Assert.ThrowsAsync<NoConnectionException>(() => Crc.FetchAsync<string>(ServiceDescriptor.GET_VERSION_SERVEUR, CancellationToken.None));
            Assert.Equal("v1", await Crc.GetOrFetchAsync<string>(ServiceDescriptor.GET_VERSION_SERVEUR, CancellationToken.None));
        }

        /// <summary>
        /// Each code names a public static field of ServiceDescriptor, read by reflection. A listed
        /// code gets the listener URL plus the code, an unlisted one a null URL, and activation
        /// follows IsActive, false when unlisted.
        /// </summary>
        [Theory]
        [InlineData("GET_VERSION_SERVEUR", true, true)]
        [InlineData("HOME", true, false)]
        [InlineData("LISTE_BONS", false, false)]
        public async Task TheServiceListGivesEachDescriptorItsUrlAndActivation(string code, bool listed, bool active)
        {
            var descriptor = (ServiceDescriptor)typeof(ServiceDescriptor).GetField(code).GetValue(null);
            Assert.Equal(listed ? _server.Url + code : null, await descriptor.GetRequestUrl());
            Assert.Equal(active, descriptor.IsActivated());

            // A descriptor keyed with 42 keeps its parent's URL but has its own blob names. For
            // example, the data blob becomes GET_VERSION_SERVEUR_42 and the CRC blob name differs
            // from the parent's, so keyed entries are cached apart.
            var keyed = new ServiceDescriptor(descriptor, "42", new GenericPayload());
            Assert.Equal(await descriptor.GetRequestUrl(), await keyed.GetRequestUrl());
            Assert.Equal(code + "_42", keyed.DataBlobName);
            Assert.NotEqual(descriptor.CrcBlobName, keyed.CrcBlobName);
        }

        [Fact]
        public async Task ARequestCarriesTheEnvelopeAndItsFieldsAndTheAnswerItsData()
        {
            _server.Answer("{'CR':0,'MSGERR':null,'DONNEES':{'EST_VALIDE':true}}");
            // The payload's Id must reach the server as NUMERO_BON, and the DONNEES object of the
            // answer comes back as Data.
            var response = await DependencyService.Get<HttpService>().Post<GenericResponse<JObject>>(ServiceDescriptor.VERIFIER_BON, new CouponCheckPayload { Id = "B12" });

            Assert.True(response.IsSuccessfull());
            Assert.True((bool)response.Data["EST_VALIDE"]);
            var request = _server.Requests.Single();
            Assert.Equal("B12", (string)request["NUMERO_BON"]);
            // NO_VERIFICATION must be 128 characters long, and JETON, CRC and TIMESTAMP_DONNEE
            // must be present even when the payload sets none of them.
            Assert.Equal(128, ((string)request["NO_VERIFICATION"]).Length);
            Assert.True(request.ContainsKey("JETON") && request.ContainsKey("CRC") && request.ContainsKey("TIMESTAMP_DONNEE"));
            // DATE_REQUETE must end in Z, a UTC time. The listener keeps dates as raw strings so
            // this suffix can be checked.
            Assert.EndsWith("Z", (string)request["DATE_REQUETE"]);
        }

        [Theory]
        [InlineData(200, "{'CR':30,'MSGERR':'Bon inconnu'}", 30)]
        [InlineData(503, "", -1)]
        [InlineData(200, "<html>", -1)]
        public async Task AnErrorComesBackAsItsCodeOrAsServerException(int status, string answer, int code)
        {
            var http = DependencyService.Get<HttpService>();
            _server.Answer(answer, status);
            // A server error with a CR keeps that code, here 30. An HTTP 503 or an unparseable
            // body becomes code -1, and every case fills ErrorMsg.
            var response = await http.Post<GenericResponse>(ServiceDescriptor.VERIFIER_BON, new GenericPayload());
            Assert.Equal(code, response.Code);
            Assert.False(string.IsNullOrEmpty(response.ErrorMsg));

            _server.Answer(answer, status);
            // The same answer is queued again. With throwsOnServerException set, it raises
            // ServerException with the same code, and UIMessage equals the ErrorMsg of the
            // returned response.
            var error = await Assert.ThrowsAsync<ServerException>(() => http.Post<GenericResponse>(ServiceDescriptor.VERIFIER_BON, new GenericPayload(), throwsOnServerException: true));
            Assert.Equal(code, error.Code);
            Assert.Equal(response.ErrorMsg, error.UIMessage);
        }

        [Fact]
        public async Task ARefusedSignInThrowsAuthenticationExceptionAndOfflineNoConnection()
        {
            var http = DependencyService.Get<HttpService>();
            _server.Answer("", 401);
            // An HTTP 401 on the raw Authentifier URL raises AuthenticationException instead of
            // returning a response object.
            await Assert.ThrowsAsync<AuthenticationException>(() => http.Post<GenericResponse>(_server.Url + "Authentifier", new GenericPayload()));

            DeviceHost.Online = false;
            // Offline, the post throws before any request, and the exception still carries a
            // message for the user.
            var offline = await Assert.ThrowsAsync<NoConnectionException>(() => http.Post<GenericResponse>(ServiceDescriptor.VERIFIER_BON, new GenericPayload()));
            Assert.False(string.IsNullOrEmpty(offline.UIMessage));
        }

        /// <summary>
        /// A bare view model that exists only so a link template can be registered for it.
        /// </summary>
        public class LinkTestViewModel : ViewModelExtended
        {
            public LinkTestViewModel() : base(Services.Statistics.StatisticsInfo.Modules.None) { }
        }

        [Theory]
        [InlineData("tormeliaheyo://Test/Item?Id=42", "id=42", null)]
        [InlineData("tormeliaheyo://test/item/?id=42&MagasinId=12", "id=42", "12")]
        [InlineData("tormeliaheyo://test/item", null, null)]
        [InlineData("tormeliaheyo://test/other?id=42", null, null)]
        public void ALinkOpensTheViewModelRegisteredForIt(string link, string parameter, string shop)
        {
            var factory = DependencyService.Get<ViewFactory>();
            // Registers only when the type has no template yet, so rows that share the factory do
            // not register it a second time.
            if (factory.GetLinkTemplate(typeof(LinkTestViewModel)) == null)
                factory.Register<LinkTestViewModel, ContentView>(ViewFactory.CardStatus.WithCard, "test/item?id={id}");

            // The second slot receives the out argument, the store id, once Invoke returns.
            // CreateViewModelFromLink is private and static, hence the reflection.
            var args = new object[] { link, null };
            var viewModel = typeof(NavigationService).GetMethod("CreateViewModelFromLink", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args) as LinkTestViewModel;

            // The path matches regardless of case and a trailing slash, and the parameter comes
            // back named id as in the template. MagasinId is taken out as the store, not kept as a
            // parameter. A link without id, or with another path, gives no view model.
            Assert.Equal(parameter, viewModel?.Parameters.Select(p => $"{p.Key}={p.Value}").Single());
            Assert.Equal(shop, (string)args[1]);
            // A view model opened from the link carries the WithCard status it was registered
            // with. When there is no view model, both sides are null.
            Assert.Equal(parameter == null ? (ViewFactory.CardStatus?)null : ViewFactory.CardStatus.WithCard, viewModel?.LinkCardStatusRequired);
        }

        [Theory]
        [InlineData("www.example.fr/page", true, "http://www.example.fr/page")]
        [InlineData("https://example.fr/a?b=c", true, "https://example.fr/a?b=c")]
        [InlineData("ftp://example.fr/f", false, "ftp://example.fr/f")]
        [InlineData("/relatif", false, "/relatif")]
        public void OnlyWebUrlsAreOpened(string url, bool valid, string checkedUrl)
        {
            Assert.Equal(valid, UrlHelper.CheckWebUrl(ref url));
            Assert.Equal(checkedUrl, url);
        }

        [Fact]
        public void AUrlTemplateGetsTheStoreTokenAndCard()
        {
            App.AppContext.CurrentMagasin = new Models.Magasin.Magasin { Id = "0123" };
            // Token and FidelityCardNumber are set through reflection on the shared AppContext.
            typeof(AppContext).GetProperty(nameof(AppContext.Token)).SetValue(App.AppContext, "JT");
            typeof(AppContext).GetProperty(nameof(AppContext.FidelityCardNumber)).SetValue(App.AppContext, null);

            // Each placeholder is replaced wherever it appears, so *NO_MAGASIN* becomes 0123 at
            // both places and *NO_JETON* becomes JT. The null card number becomes an empty string,
            // which leaves c= empty.
            Assert.Equal("http://x.example/0123/JT/?c=&m=0123", UrlHelper.UrlEncode("http://x.example/*NO_MAGASIN*/*NO_JETON*/?c=*NO_FID*&m=*NO_MAGASIN*"));
        }

        /// <summary>A local HTTP server answering each request with the next scripted answer, and keeping the JSON it received.</summary>
        sealed class Listener : IDisposable
        {
            readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// The test thread enqueues while Serve dequeues on another thread, hence the
            /// concurrent queue. Each incoming request takes the next answer in order.
            /// </summary>
            readonly ConcurrentQueue<(string Body, int Status)> _answers = new ConcurrentQueue<(string, int)>();

            public string Url { get; }

            /// <summary>
            /// Serve adds each body before it writes the response, so once a test's call has
            /// returned, its request is already in the list.
            /// </summary>
            public List<JObject> Requests { get; } = new List<JObject>();

            public Listener()
            {
                // Binding to port 0 lets the system pick a free port, which is read and released
                // for HttpListener to use.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // The prefix ends with /Services/, so descriptor URLs built as Url plus a code
                // fall under it.
                Url = $"http://localhost:{port}/Services/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // Serve runs in the background for the listener's whole life and is not awaited.
                Task.Run(Serve);
            }

            public void Answer(string body, int status = 200) => _answers.Enqueue((body.Replace('\'', '"'), status));

            async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener in Dispose makes GetContextAsync throw, and returning
                    // here ends the loop.
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    lock (Requests)
                        Requests.Add(body.StartsWith("{") ? JsonConvert.DeserializeObject<JObject>(body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new JObject());
                    // When no answer is queued, TryDequeue leaves the default tuple. Its status 0
                    // is turned into a 404 and its null body into an empty one.
                    _answers.TryDequeue(out var answer);
                    context.Response.StatusCode = answer.Status == 0 ? 404 : answer.Status;
                    var bytes = Encoding.UTF8.GetBytes(answer.Body ?? string.Empty);
                    await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }

            public void Dispose() => _listener.Close();
        }
    }
}
