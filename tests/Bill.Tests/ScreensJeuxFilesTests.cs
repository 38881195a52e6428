/*
 * Drives the games, queue and payment view models against the shared in-process server. Each test
 * builds a view model, works its commands or properties, then polls the server store or the
 * recorded request addresses until the expected state appears. The constructor resets server and
 * app state, stores a token and card in the app context, and seeds a server session under that
 * same token. It then points the listed service codes at the local server, so every request a view
 * model makes lands on that session. A Watch records the address of each outgoing HTTP request
 * into a list shared with the tests. Polling through Until is needed because the view models
 * finish their work asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.Runtime;
using Bill.Data;
using Bill.Models.FileAttente;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.PaiementMobile;
using Bill.Tools.Framework;
using Bill.UI.Jeux;
using Bill.UI.Jeux.Grattage;
using Bill.UI.Jeux.Tombola;
using Bill.UI.Jeux.Tombola.Game;
using Bill.UI.Jeux.Tombola.Result;
using Bill.UI.Jeux.Weko;
using Bill.UI.ListeAttente;
using Bill.UI.PaiementMobile.PendingPayment;
using BillServer;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static Bill.Services.PaiementMobile.PaiementMobileServiceExtensions;
using static Bill.Tests.PaiementMobileSteps;

namespace Bill.Tests
{
    /// <summary>
    /// The rules the games, queue and payment screens rest on, through their view models against
    /// the server stand-in; the device is signed in on store 1431 with the card of the seeded data.
    /// </summary>
    [Collection("BillServer")]
    public class ScreensJeuxFilesTests : IDisposable
    {
        /// <summary>
        /// The token the app context sends; it is also the key of the session seeded in the server
        /// store, and requests only find that session if both agree.
        /// </summary>
        const string Token = "jeton-ecrans";
        readonly ServerFixture _server;
        /// <summary>
        /// The seeded session object; tests change it under the store lock so the next server
        /// response reflects the change.
        /// </summary>
        readonly JObject _session;
        /// <summary>
        /// Request addresses filled by Watch; readers and the writer lock the list itself because
        /// listener callbacks arrive on other threads.
        /// </summary>
        readonly List<string> _sent = new List<string>();
        /// <summary>
        /// Created last in the constructor, so it records only requests made by the test body.
        /// </summary>
        readonly Watch _watch;

        public ScreensJeuxFilesTests(ServerFixture server)
        {
            // The class shares one server through the collection, so Fresh returns it to its
            // seeded state before each test.
            _server = server.Fresh();
            AppWorld.Fresh();
            // The local back end, as onboarding chooses it (a terminal-mode test leaves another).
            ConfigurationSettings.CurrentConfig = "MOCK_LOCAL";
            // Wait blocks because an xUnit constructor cannot be async; the token and card must be
            // stored before any view model reads them.
            App.AppContext.SetTokenAsync(Token).Wait();
            App.AppContext.SetFidelityCardNumberAsync(Card).Wait();
            // The server's request threads read Sessions concurrently, hence the lock. The
            // parameters are a deep copy, so a test that adds settings to this session leaves the
            // global defaults untouched for later tests.
            lock (_server.Store.Lock)
                _server.Store.Sessions[Token] = _session = new JObject
                {
                    ["NO_CARTE"] = Card, ["NO_MAGASIN"] = "1431", ["PARAMETRES"] = _server.Store.Global["PARAMETRES_DEFAUT"].DeepClone()
                };
            ServiceDescriptor.SetBaseUrls(new[] { "GET_SETTINGS", "SET_SCRATCHEDCARD", "SET_WEKOGRID", "GET_TOMBOLAHOME", "TOMBOLA_PLAY_BULLETIN", "TOMBOLA_EST_TIRE", "GET_FILES_AND_TICKET_ATTENTE",
                    "RESERVER_FILE_ATTENTE_TICKET", "EVALUER_FILE_ATTENTE_SERVICE" }
                .Select(code => new ListeServicesItem { Code = code, Url = ServerFixture.BaseUrl + "Mobile/api/Services/" + code, IsActive = true }).ToList());
            _watch = new Watch(_sent);
        }

        /// <summary>
        /// Releases everything a test may have attached to this instance, so a later test's
        /// messages do not reach lists owned by a finished test.
        /// </summary>
        public void Dispose()
        {
            _watch.Dispose();
            Messenger.Default.Unregister(this);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
        }

        /// <summary>
        /// Polls up to 100 times with 50 ms between checks, about five seconds in all, then asserts
        /// once more. A condition that never holds fails the test instead of passing silently.
        /// </summary>
        static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }

        /// <summary>
        /// Reads a JSON path from the card's record under the store lock and returns a deep copy,
        /// so assertions never race with server writes. It returns null when the path is absent.
        /// </summary>
        JToken Carte(string path)
        {
            lock (_server.Store.Lock)
                return _server.Store.Cartes[Card].SelectToken(path)?.DeepClone();
        }

        [Theory]
        [InlineData(false, "2,00 €", "à gratter")]
        [InlineData(true, "2,00 €", "gagnée")]
        [InlineData(true, "0 €", "perdue")]
        public void AScratchCardShowsAsToScratchWonOrLost(bool played, string gain, string shown)
        {
            // Three distinct instances, so Assert.Same shows which one the selector returned.
            // Rows: not played with "2,00 €" gives "à gratter" whatever the gain; played with
            // "2,00 €" gives "gagnée"; played with "0 €" gives "perdue".
            var templates = new Dictionary<string, DataTemplate> { ["à gratter"] = new DataTemplate(), ["gagnée"] = new DataTemplate(), ["perdue"] = new DataTemplate() };
            var selector = new GrattageDataTemplateSelector { NotPlayedItemTemplate = templates["à gratter"], WinItemTemplate = templates["gagnée"], LostItemTemplate = templates["perdue"] };

            Assert.Same(templates[shown], selector.SelectTemplate(new ScratchingCard { Played = played, Gain = gain }, null));
        }

        [Fact]
        public async Task AScratchCardIsPlayedOncePastAThirdScratchedAndAWinIsTaggedOnClose()
        {
            var revealed = 0;
            // Counts only the "GrattageDone" string messages; any other string adds zero.
            Messenger.Default.Register<string>(this, message => revealed += message == "GrattageDone" ? 1 : 0);
            var scratch = new GrattageViewModel { Card = new ScratchingCard { NumberId = "V-0001", Gain = "2,00 €" } };

            // At 25 and then 30 percent the card must not count as scratched. The 300 ms wait
            // gives a wrongly sent request time to reach the server before the flag is checked.
            scratch.PercentScrached = 25;
            scratch.PercentScrached = 30;
            await Task.Delay(300);
            Assert.False((bool)Carte("GET_SCRATCHINGCARD[0].VIGNETTES[0].EST_GRATTEE"));

            // At 55 percent the card is played: one GrattageDone message arrives and the server
            // flag on the first vignette turns true.
            scratch.PercentScrached = 55;
            await Until(() => revealed == 1);
            Assert.True((bool)Carte("GET_SCRATCHINGCARD[0].VIGNETTES[0].EST_GRATTEE"));
            // A later percentage after the reveal; the final count of one shows that the card is
            // not played a second time.
            scratch.PercentScrached = 80;
            ((ICommand)scratch.ClosePopupCmd).Execute(null);
            // Closing a winning card is expected to call trackEvent on the Java side with the
            // single argument 1001.
            await Until(() => JavaSide.Calls.Any(c => c.MethodName == "trackEvent" && Convert.ToInt64(c.Arguments.Single()) == 1001));
            Assert.Equal(1, revealed);
        }

        [Theory]
        [InlineData("G-2025-118", true)]
        [InlineData("G-2025-117", false)]
        public async Task AWekoGridTakesAtMostItsNumbersAndIsSentWhenExactlyFull(string gridId, bool saved)
        {
            var play = new WekoPlayViewModel(30, 6, gridId, DateTime.Now.AddDays(3));
            // The grid writes into the same collection the view model exposes as SelectedNumbers,
            // so grid edits reach the view model's validate command.
            var grid = new Bill.UI.Jeux.Weko.Parts.WekoGrid { MaxSelection = 6, SelectedItems = play.SelectedNumbers };

            foreach (var number in new[] { 4, 8, 15, 16, 23 })
                grid.AddNumber(number);
            // With five of six numbers chosen, validation stays disabled.
            Assert.False(play.ValidateCommand.CanExecute(null));
            // 12 makes six; 30 would be a seventh and is refused, so the list keeps insertion
            // order 4, 8, 15, 16, 23, 12.
            grid.AddNumber(12);
            grid.AddNumber(30);
            Assert.Equal(new[] { 4, 8, 15, 16, 23, 12 }, play.SelectedNumbers);
            Assert.True(play.ValidateCommand.CanExecute(null));
            // Removing 12 frees one slot, which 30 then takes, so there are exactly six numbers
            // again.
            grid.RemoveNumber(12);
            grid.AddNumber(30);
            Assert.True(play.ValidateCommand.CanExecute(null));

            play.ValidateCommand.Execute(null);

            await Until(() => play.IsLoaded && !play.IsLoading);
            // For grid G-2025-118 the server keeps the six numbers as strings; for G-2025-117 the
            // card's played numbers stay empty after validation.
            Assert.Equal(saved ? new[] { "4", "8", "15", "16", "23", "30" } : new string[0], Carte("GET_WEKOHOME.GRILLE.NUMEROS_JOUES").Values<string>());
        }

        [Theory]
        [InlineData(TombolaGame.TombolaState.EnCoursAvecBulletin, false)]
        [InlineData(TombolaGame.TombolaState.EnCoursSansBulletin, false)]
        [InlineData(TombolaGame.TombolaState.FiniResultatNonDecouvert, true)]
        [InlineData(TombolaGame.TombolaState.FiniResultatDecouvert, false)]
        public async Task OnlyARaffleWhoseResultIsHiddenAsksTheServerWhetherItWasDrawnBeforeOpening(TombolaGame.TombolaState status, bool asksDraw)
        {
            // Adds a setting keyed by the rule status key of "JeuTombola41" with value "41",
            // matching the IdRule of the game opened below.
            lock (_server.Store.Lock)
                ((JArray)_session["PARAMETRES"]["MSettings"]).Add(new JObject { ["Key"] = JeuxReglementViewModel.GetReglementStatusKey("JeuTombola41"), ["Value"] = "41" });
            var list = new TombolaListViewModel();

            list.GotoGameCommand.Execute(new TombolaGame { Id = 41, IdRule = 41, RuleFormat = "application/pdf", Status = status });

            // Checks the recorded addresses under the list's lock, matching by the service code at
            // the end of each address.
            bool Sent(string code) { lock (_sent) return _sent.Any(url => url.EndsWith(code)); }
            // GET_SETTINGS shows that opening has started. The extra 300 ms leaves time for a draw
            // check, which only the FiniResultatNonDecouvert row expects.
            await Until(() => Sent("GET_SETTINGS"));
            await Task.Delay(300);
            Assert.Equal(asksDraw, Sent("TOMBOLA_EST_TIRE"));
        }

        [Fact]
        public async Task ARaffleWhoseTicketsAreAllPlayedHasNoTicketLeftToPlay()
        {
            // The list is loaded before the play modal opens on game 41, so the list holds the
            // game whose status is checked afterwards.
            var list = new TombolaListViewModel();
            list.OnAppearing();
            await list.LoadDataFromServer();
            var play = new TombolaPlayBulletinsModalViewModel();
            play.AddParameter(TombolaPlayBulletinsModalViewModel.TombolaGameIdKey, "41");
            await play.OnAppearingAsync();
            AppWorld.Flush();

            play.PlayAllCommand.Execute(null);

            // ToArray takes a snapshot, so the search does not enumerate a collection the view
            // model may be changing. Once every ticket is played, game 41 shows
            // EnCoursSansBulletin.
            await Until(() => list.GameList.ToArray().Single(game => game.Id == 41).Status == TombolaGame.TombolaState.EnCoursSansBulletin);
        }

        [Fact]
        public async Task ARaffleResultCountsAndNamesTheCardsOwnWinningTicketsOnly()
        {
            // The raffle list is loaded from the server before the result screen opens game 40.
            await new TombolaListViewModel().LoadDataFromServer();
            var result = new TombolaShowResultViewModel();
            result.AddParameter(TombolaShowResultViewModel.TombolaGameIdKey, "40");

            await result.OnAppearingAsync();
            AppWorld.Flush();

            Assert.Equal(TextResources.Tombola_Resultat_QuantiteGagnerSimple, result.QuantityTitle);
            // Only one prize is expected: its name and its winning ticket number, formatted for
            // display.
            Assert.Equal(new[] { ("Panier garni", "Bulletin gagnant : 2345") }, result.PrizesToDisplay.Select(prize => (prize.NameAndQuantityWin, prize.WinningNumberDisplay)));
        }

        [Fact]
        public async Task TheQueueListShowsCalledThenWaitingTicketsThenOpenThenClosedQueuesThenPastTickets()
        {
            var queues = new FilesAttenteViewModel();
            // Two existing tickets: F001, reserved 7 minutes ago with a 6-minute wait, is expected
            // among "Mes tickets" as ready; P001, an hour old, is expected among the past tickets.
            lock (_server.Store.Lock)
                _session["TICKETS_FILE"] = new JArray(
                    new JObject { ["ID"] = "appele", ["NUMERO"] = "F001", ["ID_FILE"] = "fromagerie", ["NOM_FILE"] = "Fromagerie", ["RESERVE_A"] = DateTime.Now.AddMinutes(-7), ["MINUTES"] = 6, ["PERSONNES"] = 2 },
                    new JObject { ["ID"] = "passe", ["NUMERO"] = "P001", ["ID_FILE"] = "boucherie", ["NOM_FILE"] = "Boucherie", ["RESERVE_A"] = DateTime.Now.AddHours(-1), ["MINUTES"] = 12, ["PERSONNES"] = 4 });

            // Reserving a counter at the boucherie adds B001 as a waiting ticket next to the
            // called one.
            queues.ReserveFileCommand.Execute(new RayonFileAttente { IdFile = "boucherie", IdType = "comptoir" });

            // The first group reaches two entries, the called ticket and the new one, once the
            // reservation reply has been applied.
            await Until(() => queues.FilesGroups?.FirstOrDefault()?.Count == 2);
            Assert.Equal(new[] { "Mes tickets", "Files d'attente", "Tickets passés" }, queues.FilesGroups.Select(group => group.Name));
            // Each entry is named by its container type plus its ticket number, or by its queue
            // name when it is not a ticket. Open queues come before closed ones.
            Assert.Equal(new[] { "TicketFileAttenteReadyContainer F001", "TicketFileAttenteContainer B001", "FileAttenteOpenContainer Boucherie", "FileAttenteOpenContainer Fromagerie",
                    "FileAttenteClosedContainer Poissonnerie", "TicketFileAttenteReadyContainer P001" },
                queues.FilesGroups.SelectMany(group => group).Select(entry => entry.GetType().Name + " " + ((entry.Item as TicketFileAttente)?.Number ?? entry.Item.Name)));
        }

        [Theory]
        [InlineData(true, "Oups: Vous avez déjà un ticket pour cette file.")]
        [InlineData(false, "Oups: Vérifiez votre connexion internet et réessayez.")]
        public async Task ARefusedOrOfflineReservationSaysWhy(bool online, string message)
        {
            var alerts = new List<string>();
            // Alerts arrive through MessagingCenter on other threads, so the list is locked on
            // both write and read.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (sender, alert) => { lock (alerts) alerts.Add(alert.Title + ": " + alert.Message); });
            lock (_server.Store.Lock)
                _session["TICKETS_FILE"] = new JArray(new JObject { ["ID"] = "attente", ["NUMERO"] = "B001", ["ID_FILE"] = "boucherie", ["NOM_FILE"] = "Boucherie", ["RESERVE_A"] = DateTime.Now, ["MINUTES"] = 12, ["PERSONNES"] = 4 });
            Xamarin.Essentials.DeviceHost.Online = online;

            new FilesAttenteViewModel().ReserveFileCommand.Execute(new RayonFileAttente { IdFile = "boucherie", IdType = "comptoir" });

            await Until(() => { lock (alerts) return alerts.Contains(message); });
        }

        [Theory]
        [InlineData(4, 0)]
        [InlineData(2, 1)]
        public async Task RatingAQueueAsksForACommentOnlyUnderFour(int note, int commentStep)
        {
            lock (_server.Store.Lock)
                _session["TICKETS_FILE"] = new JArray(new JObject { ["ID"] = "passe", ["NUMERO"] = "B001", ["ID_FILE"] = "boucherie", ["NOM_FILE"] = "Boucherie", ["RESERVE_A"] = DateTime.Now.AddHours(-1), ["MINUTES"] = 12, ["PERSONNES"] = 4 });
            // Reads the ratings stored for store 1431 under the lock; null until a rating arrives.
            JToken Avis() { lock (_server.Store.Lock) return _server.Store.Magasins["1431"]["AVIS_FILES"]?.DeepClone(); }
            var rating = new FileServiceNotationViewModel();
            // Next stays disabled until a note is checked.
            Assert.False(rating.NextCommand.CanExecute(null));

            rating.NoteCheckedCommand.Execute(note);
            rating.NextCommand.Execute(null);

            // A note of 4 stays on step 0 and is sent at once; a note of 2 moves to step 1, which
            // asks for a comment.
            Assert.Equal(commentStep, rating.WizardStep);
            if (commentStep > 0)
            {
                // Nothing is stored before Finish, so a note under four waits for its comment.
                await Task.Delay(300);
                Assert.Null(Avis());
                rating.Comment = "Trop d'attente";
                ((ICommand)rating.FinishCommand).Execute(null);
            }
            await Until(() => Avis() != null);
            Assert.Equal(note, (int)Avis()[0]["NOTE"]);
            // The comment is stored only for the low note; the note of 4 has none.
            Assert.Equal(commentStep > 0 ? "Trop d'attente" : null, (string)Avis()[0]["AVIS"]);
        }

        /// <summary>
        /// Amounts are in cents. 2150 with a 500 balance used leaves "Payer 16,50 €"; unused,
        /// "Payer 21,50 €". A 3000 balance covers all 2150, and that row skips the button check.
        /// </summary>
        [Theory]
        [InlineData(2150, 500, true, 500, "Payer 16,50 €")]
        [InlineData(2150, 500, false, 0, "Payer 21,50 €")]
        [InlineData(2150, 3000, true, 2150, null)]
        public async Task APendingPaymentTakesTheFidelityBalanceFirstWhenAsked(int total, int balance, bool useBalance, int paidByBalance, string button)
        {
            const string Pin = "1357";
            lock (_server.Store.Lock)
                _server.Store.Cartes[Card]["MON_COMPTE_INFORMATIONS"]["SOLDE_CARTE_FIDELITE_NUMERIQUE"] = balance / 100m;
            Payment.SetBankAccepts(_server.Store, true);
            // Deep copy of the wallet's transactions, taken under the lock.
            JArray Paid() { lock (_server.Store.Lock) return (JArray)_server.Store.State["paiement"]["WALLETS"][Card]["TRANSACTIONS"].DeepClone(); }
            App.AppContext.CurrentAccount = new Models.Compte.AccountPersonalData { FirstName = "Camille", LastName = "Moreau" };
            var service = DependencyService.Get<PaiementMobileService>();
            // The wallet is cleared and rebuilt with a card and this PIN before the till scan.
            await service.ClearAsync();
            await CreateWalletWithACard(service, Pin);
            // The till scan posts the barcode the service shows and the total in cents; the pull
            // then waits at most five seconds for the basket.
            Post("VelraDor/api/till/scan", new JObject { ["Barcode"] = await service.GetBarcode(), ["StoreName"] = "Tormelia Lyon", ["Amount"] = total });
            Assert.True(await service.PullBasketInformation(new CancellationTokenSource(5000).Token));

            var pending = new HomePendingPaymentViewModel();
            // When the PIN is asked for, a background task types it and answers with the encoded
            // PIN and its key mapping.
            service.OnPinRequired = () => Task.Run(() =>
            {
                var (typed, keys) = Typed(service, Pin);
                service.OnPinResponse(new PaiementMobileAuthenticationResult { EncodedPin = typed, Mapping = keys });
            });
            pending.OnAppearing();
            // UseTel is set from the row's useBalance flag before the total is read.
            pending.UseTel = useBalance;
            if (button != null)
                Assert.Equal(button, pending.FormatedCalcultatedTotal);
            pending.ValidatePaymentCommand.Execute(null);

            // Waits until the server balance, in cents, has dropped by the share paid from it, and
            // one transaction exists. For the first row that is 500 - 500 = 0.
            await Until(() => Carte("MON_COMPTE_INFORMATIONS.SOLDE_CARTE_FIDELITE_NUMERIQUE").Value<decimal>() * 100 == balance - paidByBalance && Paid().Count == 1);
            // The transaction carries the whole total, whatever share the balance paid.
            Assert.Equal(total, (int)Paid()[0]["Amount"]);
        }

        /// <summary>The addresses of the app's HTTP requests.</summary>
        sealed class Watch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
        {
            readonly List<string> _sent;
            readonly List<IDisposable> _subscriptions = new List<IDisposable>();
            public Watch(List<string> sent)
            {
                _sent = sent;
                // AllListeners reports each existing and new listener to
                // OnNext(DiagnosticListener); the subscription is kept for disposal.
                _subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));
            }
            /// <summary>
            /// Disposes both the global subscription and each per-listener one added in OnNext.
            /// </summary>
            public void Dispose() => _subscriptions.ForEach(subscription => subscription.Dispose());
            public void OnNext(DiagnosticListener listener)
            {
                // Only the HTTP handler's listener is followed, and only for its
                // "System.Net.Http.Request" events.
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    _subscriptions.Add(listener.Subscribe(this, name => name == "System.Net.Http.Request"));
            }
            public void OnNext(KeyValuePair<string, object> value)
            {
                // The event payload's type is not known here, so its Request property is read by
                // reflection. Payloads without one are ignored.
                if (value.Value?.GetType().GetProperty("Request")?.GetValue(value.Value) is System.Net.Http.HttpRequestMessage request)
                    lock (_sent)
                        _sent.Add(request.RequestUri.ToString());
            }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
