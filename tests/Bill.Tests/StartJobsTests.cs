/*
 * Runs the whole app through a simulated phone that launches MainActivity, driven by text actions
 * such as tap, type, pick, swipe and open, and checked through the rendered screen text. Tests
 * also read the server store, the recorded Java-side calls and the phone's records. The
 * constructor resets server and app, then creates a fresh phone. Helpers chain: ToStoreChoice
 * leads to Onboard, then OnboardWithCard, then OnMyAccount. Restart replaces the phone with one of
 * the same name that is not fresh, which second-start tests rely on. Push tags are read from
 * updateDeviceInfo calls after a call count taken just before the action, so earlier tags are
 * ignored.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidHost;
using Bill.Data;
using Bill.Droid;
using Bill.Services;
using Bill.Services.PaiementMobile;
using Bill.UI.Jeux.Grattage;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Bill.Tests
{
    /// <summary>The app started as a user starts it (the phone launching MainActivity), against the server stand-in.</summary>
    [Collection("BillServer")]
    public sealed class StartJobsTests : IDisposable
    {
        /// <summary>
        /// A card number present in the seeded data, linked with code 4826 below.
        /// </summary>
        const string Card = "2950972719579";
        /// <summary>
        /// A second seeded card, delivered later to terminal mode to check that the account
        /// reloads.
        /// </summary>
        const string OtherCard = "2950972000028";
        const string Grenoble = "Tormelia Grenoble Europole";
        const string Lyon = "Tormelia Lyon Part-Dieu";
        const string GrenobleAddress = "8 place Robert Schuman";
        /// <summary>
        /// App link to the settings screen, whose text includes the app version.
        /// </summary>
        const string SettingsLink = "tormeliaheyo://compte/reglages";

        readonly ServerFixture _server;
        Phone _phone;

        public StartJobsTests(ServerFixture server)
        {
            _server = server.Fresh();
            AppWorld.Fresh();
            // "jobs" names the phone; Restart reuses the name without fresh.
            _phone = new Phone(typeof(MainActivity), "jobs", fresh: true);
        }

        /// <summary>
        /// The phone is replaced by Restart, so Dispose releases whichever instance is current.
        /// </summary>
        public void Dispose() => _phone.Dispose();

        // The one device's session on the server.
        JObject Session => (JObject)_server.Store.Sessions.Properties().Single().Value;

        // The device tags the app handed the push SDK since call number <paramref name="from"/>.
        static Bundle[] TagsSent(int from)
            => JavaSide.Calls.Skip(from).Where(c => c.MethodName == "updateDeviceInfo").Select(c => (Bundle)c.Arguments[0]).ToArray();

        /// <summary>
        /// True when any session on the server matches both the card and the store.
        /// </summary>
        bool HasSession(string carte, string magasin)
            => _server.Store.Sessions.Properties().Any(s => (string)s.Value["NO_CARTE"] == carte && (string)s.Value["NO_MAGASIN"] == magasin);

        /// <summary>
        /// The single-step phone calls return an error text, or null on success.
        /// </summary>
        static void Done(string error) => Assert.Null(error);

        // Action lines as the host reads them (see Phone.Do); each must find what it acts on.
        void Act(params string[] actions)
        {
            // Do returns the host's output; a line starting with "!! " marks an action that
            // failed. The failure message carries the screen for diagnosis.
            foreach (string action in actions)
                Assert.False(_phone.Do(action).Contains("\n!! "), action + " failed on:\n" + _phone.Screen);
        }

        // From the home tab, the seeded card linked with its code.
        static readonly string[] LinkCard = { "tap Enregistrez votre carte de fidélité", "tap J'ai déjà une carte", "type Numéro de carte " + Card, "type Code secret 4826" };

        // A first run on a company device up to the store choice: skip the slides, take the local back end.
        void ToStoreChoice()
        {
            // Launch, skip the slides, pick the MOCK_LOCAL environment, then confirm the choice.
            _phone.Launch();
            Done(_phone.Tap(TextResources.Tuto_Bouton_Passer));
            Done(_phone.Pick("EnvironmentChoicePicker", "MOCK_LOCAL"));
            Done(_phone.Tap(TextResources.Tuto_Presentation_Choisir));
        }

        // Then search the store and choose it; the home tab's first display asks for notifications: no thanks.
        string Onboard(string search = "Grenoble", string store = Grenoble)
        {
            ToStoreChoice();
            // The search field has an empty label, so it is typed as "".
            Done(_phone.Type("", search));
            Done(_phone.Select(store));
            // The notification prompt must show on the first home display; refusing it leaves the
            // home text as the return value.
            Assert.Contains(TextResources.Notification_Demande_Titre, _phone.Screen);
            Done(_phone.Tap(TextResources.Notification_Demande_Refuser));
            return _phone.Screen;
        }

        // Onboarded, then the seeded card registered with its code.
        void OnboardWithCard()
        {
            Onboard();
            Act(LinkCard);
        }

        // Onboarded, the seeded card logged in, on Mon compte; then the user's actions.
        void OnMyAccount(params string[] actions)
        {
            OnboardWithCard();
            // Each test's actions start from Mon compte, reached through the Plus tab.
            Act(new[] { "tap Plus", "tap Mon compte" }.Concat(actions).ToArray());
        }

        // Onboarded, then started again.
        string Restart()
        {
            // The old phone is disposed before the new one starts, so only one phone runs at a
            // time.
            _phone.Dispose();
            _phone = new Phone(typeof(MainActivity), "jobs");
            _phone.Launch();
            return _phone.Screen;
        }

        /// <summary>
        /// Extras for store and card launch MainActivity in terminal mode.
        /// </summary>
        static Intent Terminal(string magasin, string carte)
            => new Intent(Intent.ActionMain).PutExtra(MainActivity.MagasinExtra, magasin).PutExtra(MainActivity.CarteExtra, carte);

        [Fact]
        public void FirstRunOnACompanyDeviceGoesFromTheSlidesThroughTheStoreChoiceToTheHomeTab()
        {
            _phone.Launch();
            // The first launch shows the slides, including the balance description.
            Assert.Contains(TextResources.Tuto_Presentation_DescriptionSolde, _phone.Screen);

            string home = Onboard();

            Assert.Contains(TextResources.TabBar_General_Accueil, home);
            Assert.Contains(Grenoble, home);
            // The Grenoble store chosen in Onboard is store 2040 on the server.
            Assert.Equal("2040", (string)Session["NO_MAGASIN"]);
            Assert.Empty(_phone.Crashes);
        }

        [Fact]
        public void StoreSearchShowsTheStoresOfTheZipCodeTyped()
        {
            ToStoreChoice();
            // 69100 lists Villeurbanne and not Lyon Part-Dieu.
            Done(_phone.Type("", "69100"));

            Assert.Contains("Tormelia Villeurbanne", _phone.Screen);
            Assert.DoesNotContain("Tormelia Lyon Part-Dieu", _phone.Screen);
        }

        [Fact]
        public void AnOfflineFirstRunSaysTheStoresCannotLoad()
        {
            _phone.Launch();
            // Offline after launch but before the store choice, so the store list cannot load.
            _phone.SetOnline(false);
            ToStoreChoice();

            Assert.Contains(TextResources.Tuto_Presentation_PasInternet, _phone.Screen);
        }

        [Fact]
        public void ASecondStartGoesStraightToTheHomeTabWithTheSavedToken()
        {
            Onboard();

            string home = Restart();

            Assert.DoesNotContain(TextResources.Tuto_Bouton_Passer, home);
            Assert.Contains(Grenoble, home);
            // A single session shows that the second start reused the saved token instead of
            // signing in again.
            Assert.Single(_server.Store.Sessions.Properties());
        }

        [Theory]
        [InlineData("Bons", "Mes bons")]
        [InlineData("Magasin", GrenobleAddress)]
        [InlineData("Mémo", "Mon mémo")]
        [InlineData("Plus", null)]
        public void EachBottomTabShowsItsRootScreen(string tab, string shown)
        {
            Onboard();
            string home = Restart();

            Done(_phone.Tap(tab));

            // Each tab changes the screen; Plus has no specific text to check.
            Assert.NotEqual(home, _phone.Screen);
            if (shown != null)
                Assert.Contains(shown, _phone.Screen);
            Done(_phone.Tap(TextResources.TabBar_General_Accueil));
            // Coming back to Accueil gives exactly the home text seen before.
            Assert.Equal(home, _phone.Screen);
        }

        [Fact]
        public void AnAppLinkOpensItsScreenAndBackPopsItThenReturnsHomeFromTheTabRoot()
        {
            Onboard();
            string home = Restart();

            Done(_phone.Tap(TextResources.TabBar_General_Plus));
            string more = _phone.Screen;

            // The link opens settings above the Plus tab.
            _phone.Open(SettingsLink);
            Assert.Contains("Version 1.0 (1)", _phone.Screen);

            // The first Back returns to Plus; the second, from the tab root, returns home.
            _phone.Back();
            Assert.Equal(more, _phone.Screen);

            _phone.Back();
            Assert.Equal(home, _phone.Screen);
        }

        [Fact]
        public void ACardOnlyLinkWithoutACardOffersCardRegistration()
        {
            Onboard();
            Restart();

            _phone.Open("tormeliaheyo://compte/tickets");

            Assert.Contains("Pour accéder à ce contenu, vous devez ajouter votre carte Tormelia.", _phone.Screen);
        }

        [Fact]
        public void ALinkForAnotherStoreAsksToSwitchAndSwitches()
        {
            Onboard();
            Restart();

            // Calls made before the link are skipped, so only the tags from the switch count.
            int calls = JavaSide.Calls.Count;
            _phone.Open("tormeliaheyo://marche?magasinId=1432");
            Assert.Contains(TextResources.Notification_ChangerMagasin_Question, _phone.Screen);
            Done(_phone.Tap(TextResources.Commun_PopUp_Oui));

            Assert.Equal("1432", (string)Session["NO_MAGASIN"]);
            // After the switch the device is tagged with 1432 as its current store.
            Assert.Contains(TagsSent(calls), tags => tags.GetString("magasincourant") == "1432");
        }

        [Fact]
        public void TerminalModeStartsOnTheGivenStoreAndCardAndALaterCardReloadsTheAccount()
        {
            int calls = JavaSide.Calls.Count;
            _phone.Launch(Terminal("1432", Card));

            Assert.Contains("Tormelia Villeurbanne", _phone.Screen);
            // Every tag update in terminal mode carries only the optin_pay key.
            Assert.All(TagsSent(calls), tags => Assert.Equal(new[] { "optin_pay" }, tags.KeySet()));
            // The session holds the card and store given in the intent.
            Assert.True(HasSession(Card, "1432"));
            Act("tap Ma carte");
            // The card number as the card screen displays it, in spaced groups.
            Assert.Contains("2  9 5 0 9 7 2  7 1 9 5 7 9", _phone.Screen);
            _phone.Back();

            // A new intent with another card, delivered to the running app, must reload the
            // account without a card error.
            _phone.Deliver(Terminal("1432", OtherCard));
            Act("tap " + TextResources.TabBar_General_Plus, "tap " + TextResources.Compte_MonCompte_TitreVue);

            Assert.True(HasSession(OtherCard, "1432"));
            Assert.Contains("2  9 5 0 9 7 2  0 0 0 0 2 8", _phone.Screen);
            Assert.DoesNotContain(TextResources.Compte_ErreurCarte_Description, _phone.Screen);
            Assert.Empty(_phone.Crashes);
        }

        // The payload sends the civility, not the names or the birth date: those are shown, not edited.
        [Fact]
        public void ThePersonalDataFormEditsOnlyWhatItSaves()
        {
            OnMyAccount("tap Mes informations personnelles", "tap Modifier");
            // The first name is shown as text, not as an editable field.
            Assert.DoesNotContain("{: Camille}", _phone.Screen);

            // Only the civility is changed, and after saving the full name line shows it.
            Act("tap M.");
            Act("tap Valider");

            Assert.Contains("M. Camille Moreau", _phone.Screen);
        }

        [Fact]
        public void AWrongCardCodeInThePaymentSignUpShowsTheTriesLeft()
        {
            OnMyAccount("tap Payez vos courses avec votre téléphone", "type Code secret 0000");

            // One wrong code leaves two tries.
            Assert.Contains("Code secret incorrect, il vous reste 2 essai(s).", _phone.Screen);
        }

        // The till scans the barcode shown; the pending payment paid with the PIN ends on the bank's answer (the stand-in refuses).
        [Fact]
        public async Task APendingPaymentPaidWithThePinShowsTheBanksAnswer()
        {
            OnMyAccount();
            // The wallet and its card are created through the service before the payment screen
            // opens.
            await PaiementMobileSteps.CreateWalletWithACard(DependencyService.Get<PaiementMobileService>(), "1357");
            Act("tap Payez vos courses avec votre téléphone");

            // The 25-digit barcode read from the screen is what the till scans, with an amount of
            // 2150 cents.
            PaiementMobileSteps.Post("VelraDor/api/till/scan", new JObject { ["Barcode"] = Regex.Match(_phone.Screen, @"\d{25}").Value, ["StoreName"] = "Tormelia Lyon", ["Amount"] = 2150 });
            // Polls the screen up to 50 times, 100 ms apart, until the pay button with the total
            // shows.
            for (int i = 0; i < 50 && !_phone.Do("screen").Contains("Payer 21,50 €"); i++)
                await Task.Delay(100);
            // A wrong code first: once its message is closed, the code is typed again from its first digit.
            foreach (string action in new[] { "tap Payer 21,50 €", "tap 0", "tap 0", "tap 0", "tap 0", "tap OK", "tap 1", "tap 3", "tap 5", "tap 7" })
                Act(action);

            // After the correct PIN the bank's refusal is shown.
            Assert.Contains("Paiement refusé", _phone.Screen);
        }

        [Fact]
        public void AnExpiredVoucherInTheHistoryOpensNothing()
        {
            OnMyAccount("tap Voir tous mes bons d'achat");
            string list = _phone.Screen;

            // The expired voucher is tapped; the identical screen shows that nothing opened.
            Act("tap GRATTAGE");

            Assert.Equal(list, _phone.Screen);
        }

        [Fact]
        public void PreferencesSavedOfflineEndTheSpinnerWithTheNoConnectionMessage()
        {
            OnMyAccount("tap Mes communications", "toggle Recevoir les offres par SMS", "offline", "tap Valider mes préférences");

            // Saving offline must show the no-connection banner and leave no loading spinner
            // behind.
            Assert.Contains(TextResources.Commun_Bandeau_PasInternet, _phone.Screen);
            Assert.DoesNotContain("(loading)", _phone.Screen);
        }

        [Fact]
        public void SleepRestoresNormalBrightness()
        {
            _phone.Launch(Terminal("1432", Card));
            Done(_phone.Tap("Ma carte"));
            // The card screen raises brightness to 1.
            Assert.Contains("brightness: 1", _phone.Records);

            _phone.Sleep();

            // Only the last brightness record counts: after Sleep it is the system default.
            Assert.Equal("brightness: system default", _phone.Records.Last(r => r.StartsWith("brightness")));
        }

        [Fact]
        public void AfterResumeAChangedStoreIsReloaded()
        {
            Onboard();
            Restart();
            _phone.Sleep();
            _phone.Resume();

            lock (_server.Store.Lock)
                _server.Store.Magasins["2040"]["MON_MAGASIN"]["NOM_MAGASIN"] = "Tormelia Grenoble Gare";
            // Home pulled down brings the store's new data: its message reloads the current store, shown when home comes back.
            Done(_phone.Refresh());
            // Leaving the home tab and coming back shows the reloaded name.
            Done(_phone.Tap(TextResources.TabBar_General_Magasin));
            Done(_phone.Tap(TextResources.TabBar_General_Accueil));

            Assert.Contains("Tormelia Grenoble Gare", _phone.Screen);
        }

        [Theory]
        [InlineData("2", "Weko")]
        [InlineData("4", "Mes bons")]
        [InlineData("9", null)]
        public void AnOpenedNotificationGoesToItsTab(string typeAction, string shown)
        {
            Onboard();
            string home = Restart();
            // Leaving for the Magasin tab means its address disappears once the notification
            // navigates away.
            Done(_phone.Tap(TextResources.TabBar_General_Magasin));

            // Notification for the current store 2040. Type 2 opens Weko, 4 opens the vouchers,
            // and 9 is expected to bring back the home screen.
            _phone.Deliver(Phone.ParseIntent($"{MainActivity.NotificationTypeExtra}={typeAction} {MainActivity.NotificationMagasinExtra}=2040"));

            Assert.DoesNotContain(GrenobleAddress, _phone.Screen);
            Assert.Contains(shown ?? home, _phone.Screen);
        }

        [Fact]
        public void ANotificationForAnotherStoreShowsItsMessageAndAsksToSwitch()
        {
            Onboard();
            Restart();

            // A notification for store 1432 shows its message and the switch question.
            _phone.Deliver(Phone.ParseIntent($"{MainActivity.NotificationTypeExtra}=4 {MainActivity.NotificationMagasinExtra}=1432 {MainActivity.NotificationMessageExtra}=\"Vos bons vous attendent\""));

            Assert.Contains("Vos bons vous attendent", _phone.Screen);
            Assert.Contains(TextResources.Notification_ChangerMagasin_Question, _phone.Screen);
        }

        [Fact]
        public void AcceptingNotificationsTagsBothOptinsYes()
        {
            ToStoreChoice();
            Done(_phone.Type("", "Grenoble"));
            Done(_phone.Select(Grenoble));
            // Only the tags sent by accepting are checked.
            int calls = JavaSide.Calls.Count;

            Done(_phone.Tap(TextResources.Notification_Demande_Accepter));

            // Two updates in order, each carrying a single key set to Y.
            Assert.Equal(new[] { ("optin_jeux", "Y"), ("optin_comm", "Y") },
                TagsSent(calls).Select(tags => (tags.KeySet().Single(), tags.GetString(tags.KeySet().Single()))));
        }

        [Fact]
        public void ACardLoginShowsTheBalanceOnTheHomeTileAndTagsTheClientAndFirstName()
        {
            Onboard();
            Done(_phone.Tap(TextResources.Compte_EnregistrementCarte_SousTitreVue));
            Done(_phone.Tap(TextResources.Compte_EnregistrementCarte_ValidationCarte));
            Done(_phone.Type(TextResources.Compte_LoginCarte_NumeroCarte, Card));
            int calls = JavaSide.Calls.Count;

            // The fourth digit of the code validates.
            Done(_phone.Type(TextResources.Compte_LoginCarte_CodeSecret, "4826"));

            // The card's balance appears on the home tile.
            Assert.Contains("42,30 €", _phone.Screen);
            // The tags include the card number as client id and the card holder's first name.
            Assert.Contains(TagsSent(calls), tags => tags.GetString("clientid") == Card && tags.GetString("prenom") == "Camille");
        }

        [Fact]
        public void ThePhonesMemoEntriesAreKeptWhenACardLogsIn()
        {
            // Memo entries typed before any card is linked.
            MemoWith("Lait", "Pain");
            // The card is linked from home, then the memo tab is opened again.
            Act(new[] { "tap " + TextResources.TabBar_General_Accueil }.Concat(LinkCard).Append("tap " + TextResources.TabBar_General_Memo).ToArray());

            Assert.Contains("Pain", _phone.Screen);
            Assert.Contains("Lait", _phone.Screen);
        }

        [Fact]
        public void AViewShownAndLeftIsTracked()
        {
            Onboard();
            int calls = JavaSide.Calls.Count;

            Done(_phone.Tap(TextResources.TabBar_General_Magasin));
            Done(_phone.Tap(TextResources.TabBar_General_Accueil));

            // Exactly one appear and one disappear call, both naming MonMagasin.
            Assert.Equal(new[] { ("trackViewAppear", "MonMagasin"), ("trackViewDisappear", "MonMagasin") },
                JavaSide.Calls.Skip(calls).Where(c => c.MethodName.StartsWith("trackView")).Select(c => (c.MethodName, c.Arguments.Single()?.ToString())));
        }

        [Fact]
        public void ThePushTokenAndTheDeviceIdTheSdkHandsReachTheServer()
        {
            Onboard();
            Restart();

            // The SDK answers its push token and device id calls; the server session then holds
            // both with ANDROID as the service code.
            Done(_phone.Answer("getPushToken", "jeton-push-1"));
            Done(_phone.Answer("getDeviceId", "5f3a9c"));

            Assert.Equal(("jeton-push-1", "ANDROID", "5f3a9c"), ((string)Session["NO_JETON_NOTIF"], (string)Session["CODE_SERVICE_NOTIF"], (string)Session["MOBINAUT_ID"]));
        }

        // A card's game: its rules accepted, the card scratched and closed, then the game's next card.
        [Fact]
        public void AScratchedCardLeavesToPlayAndTheGamesRulesAreAskedOnce()
        {
            Onboard();
            // Opens the scratch list by its root link, starts, scratches a copper card, accepts
            // the rules, then validates.
            Act(LinkCard.Concat(new[] { "open tormeliaheyo://" + GrattageListViewModel.RootLink, "tap C'est parti", "tap Grattage_Etiquette_a_gratter_cuivre",
                "tap J'ai lu et j'accepte le règlement du jeu", "tap Valider" }).ToArray());
            Assert.Contains("Mes cartes gagnantes", _phone.Screen);

            // The same card is scratched again and closed; it then shows as already scratched.
            Act("tap Grattage_Etiquette_a_gratter_cuivre", "tap Grattage_Etiquette_a_gratter_cuivre", "tap commun_navigationBar_close");
            Assert.Contains("Grattage_Etiquette_deja_gratte_cuivre", _phone.Screen);

            // The next card opens without the rules being asked again, showing vignette V-0002.
            Act("tap Grattage_Etiquette_a_gratter_bronze");
            Assert.Contains("vignette_V-0002", _phone.Screen);
        }

        [Fact]
        public void AWebPageScreenShowsThePageOnceLoaded()
        {
            Onboard();
            Done(_phone.Tap(TextResources.TabBar_General_Plus));
            Done(_phone.Tap("Billetterie"));

            Assert.Contains("Concert symphonique", _phone.Screen);
            // The page content shows and the loading marker is gone.
            Assert.DoesNotContain("(loading)", _phone.Screen);
        }

        [Fact]
        public void ACardTypedOnThePaymentPlatformsPageIsAddedToTheNewWalletThenDeletedFromItsSwipedRow()
        {
            AddAPaymentCard();
            // The added card shows masked except its last four digits.
            Assert.Contains("XXXX XXXX XXXX 7890", _phone.Screen);

            Act("swipe left XXXX XXXX XXXX 7890", "tap Supprimer");

            Assert.DoesNotContain("XXXX XXXX XXXX 7890", _phone.Screen);
            // The delete also empties the wallet's card list on the server.
            lock (_server.Store.Lock)
                Assert.Empty(_server.Store.State["paiement"]["WALLETS"][Card]["CARTES"]);
        }

        [Fact]
        public void ALeafletShowsItsFirstPageTurnsWithASwipeAndOpensTheProductOfAZoneTapped()
        {
            Onboard("Lyon", Lyon);
            Act("tap prospectus_502_couverture.png");
            // Path.Combine builds the page image path with the platform's separator.
            Assert.Contains(System.IO.Path.Combine("502_2", "1_HD"), _phone.Screen);

            // Swiping left turns to page 2 and swiping right returns to page 1, whose zone is then
            // tapped.
            Act("swipe left");
            Assert.Contains(System.IO.Path.Combine("502_2", "2_HD"), _phone.Screen);
            Act("swipe right");
            Act("tap 1_HD");

            Assert.Contains("Cahier grand format 96 pages", _phone.Screen);
        }

        [Fact]
        public void TheStorePlanZoomsUnderTwoFingersAndPansBackIntoView()
        {
            Onboard("Lyon", Lyon);
            foreach (string action in new[] { "tap Magasin", "tap Plan du magasin", "tap Frais", "tap Boucherie" })
                Act(action);
            Assert.Contains("plan_rdc_v.png", _phone.Screen);

            // After pinching and panning, the plan shows its other image instead of the first.
            Act("pinch out");
            Act("swipe right");

            Assert.Contains("plan_rdc_v2.png", _phone.Screen);
            Assert.DoesNotContain("plan_rdc_v.png", _phone.Screen);
        }

        // The memo's entries, in the order the server keeps.
        string[] ServerMemo()
        {
            // Reads the single memo, drops deleted entries and orders the rest by their iOrdre
            // field.
            lock (_server.Store.Lock)
                return ((JArray)_server.Store.Memos.Properties().Single().Value["MEMO"]["lstExp"]).Where(e => !(bool)e["fSupprime"]).OrderBy(e => (int)e["iOrdre"]).Select(e => (string)e["sExpOrig"]).ToArray();
        }

        [Fact]
        public void AMemoSuggestionShownWhileTypingIsAdded()
        {
            Onboard();
            foreach (string action in new[] { "tap Mémo", "tap Ajouter un produit", "write Rechercher cahier", "tap Cahier grand format 96 pages" })
                Act(action);

            Assert.Contains("1 produit", _phone.Screen);
            // The suggestion is stored on the server as the memo's only entry.
            Assert.Equal(new[] { "Cahier grand format 96 pages" }, ServerMemo());
        }

        // The memo tab, with these entries typed in turn (the last one on top).
        void MemoWith(params string[] names)
        {
            Onboard();
            Act("tap Mémo");
            // Each name is typed into the search field of a new add screen; the last one added
            // ends on top.
            foreach (string name in names)
            {
                Act("tap Ajouter un produit");
                Act("type Rechercher " + name);
            }
        }

        [Fact]
        public void AMemoReorderedByDraggingKeepsItsOrderThroughASync()
        {
            // Added in this order, the list reads Pain, Lait, Cahier.
            MemoWith("Cahier", "Lait", "Pain");
            Act("tap Réorganiser");
            // Dragging Pain to Cahier's place gives Lait, Cahier, Pain.
            Act("drag Pain to Cahier");
            Act("tap Valider");
            // After the refresh, both the server order and the screen lines must keep that order.
            Act("refresh");

            Assert.Equal(new[] { "Lait", "Cahier", "Pain" }, ServerMemo());
            Assert.Matches("Lait.*\\n.*Cahier.*\\n.*Pain", _phone.Screen);
        }

        [Fact]
        public void AMemoRowIsCheckedAndDeletedByItsOwnControls()
        {
            MemoWith("Lait");

            // The row's own checkbox marks it, then its own delete icon removes it, locally and on
            // the server.
            Act("toggle Lait");
            Assert.Contains("[x]  Lait", _phone.Screen);
            Act("tap icone_memo_suppr");

            Assert.Contains("0 produit", _phone.Screen);
            Assert.Empty(ServerMemo());
        }

        [Fact]
        public void ACardCreatedInFourStepsThenLogsIn()
        {
            Onboard();
            // Four steps: identity, address, contact and consents, then secret code. Each "Non"
            // answers a different question on the consent step.
            foreach (string action in new[] { "tap Enregistrez votre carte de fidélité", "tap Créer ma carte", "tap Mme", "type Prénom Camille", "type Nom Moreau",
                "pick \"Date de naissance\" 12/05/1990", "tap Rechercher mon adresse", "type Numéro 12 rue de la Villette", "select 12 Rue de la Villette", "tap Suivant",
                "type \"Adresse e-mail\" camille.moreau@courriel.fr", "type \"Téléphone mobile\" 0612345678", "toggle J'accepte", "tap Suivant",
                "tap Non", "tap Non#2", "tap Non#3", "tap Non#4", "tap Suivant",
                "type \"Code secret\" 1357", "type Confirmez 1357", "tap Créer ma carte" })
                Act(action);
            // The new 13-digit card number shown on the last step.
            string card = Regex.Match(_phone.Screen, @"\d{13}").Value;
            Act("tap Enregistrer ma carte");
            Assert.Contains("{: " + card + "}", _phone.Screen);
            Act("type Code secret 1357");

            // Logging in with the new card opens a session on store 2040.
            Assert.True(HasSession(card, "2040"));
            Assert.DoesNotContain(TextResources.Compte_EnregistrementCarte_SousTitreVue, _phone.Screen);
        }

        // The payment sign-up: the card's code, a phone checked by SMS, the terms, a PIN twice, then a card typed
        // on the platform's page, which ends on the address the app intercepts.
        void AddAPaymentCard()
        {
            // The card code, then the mobile number typed into an unlabelled field.
            OnMyAccount("tap Payez vos courses avec votre téléphone", "type Code secret 4826", "type \"\" 612345678");
            string[] pin = { "tap 1", "tap 3", "tap 5", "tap 7" };
            string sms;
            lock (_server.Store.Lock)
                sms = (string)_server.Store.Global["sms"].Last["TEXTE"];
            _phone.ReceiveSms(sms);
            // Terms, then the PIN typed twice for confirmation, then a card added on the
            // platform's page.
            foreach (string action in new[] { "tap Suivant", "tap Lire les conditions générales", "tap J'ai lu et j'accepte", "tap Suivant" }.Concat(pin).Concat(pin)
                .Concat(new[] { "tap Ajouter une carte", "type Numéro de carte 4970 1012 3456 7890", "type Expiration 1229", "tap Valider" }))
                Act(action);
        }

        [Fact]
        public void BackOnACardCreationStepGoesBackToTheStepBefore()
        {
            Onboard();
            Act("tap Enregistrez votre carte de fidélité", "tap Créer ma carte", "tap Mme", "type Prénom Léa", "type Nom Martin", "pick \"Date de naissance\" 01/01/1990", "tap Suivant");

            // Back from step 2 returns to step 1 of 4.
            _phone.Back();

            Assert.Contains("Étape 1 sur 4", _phone.Screen);
        }

        [Fact]
        public void AfterTheCardIsRemovedTheAppKeepsASessionAndTheCardCanBeLinkedAgain()
        {
            Onboard();
            // The card is linked, removed in settings, then linked again.
            Act(LinkCard.Concat(new[] { "tap Plus", "tap Réglages", "tap Retirer ma carte", "tap Retirer" }).Concat(LinkCard).ToArray());

            // The relink reopens a session for the card on store 2040.
            Assert.True(HasSession(Card, "2040"));
        }

        [Fact]
        public void AMemoEntryAddedOfflineClosesTheAddScreenAndSyncsOnceOnline()
        {
            Onboard();
            Act("tap Mémo", "tap Ajouter un produit");
            // Offline only after the add screen has opened.
            _phone.SetOnline(false);

            Act("type \"Rechercher un produit\" Lait");
            // The add screen closes even offline.
            Assert.Contains("Mon mémo", _phone.Screen);

            _phone.SetOnline(true);
            // Switching tabs back online lets the pending entry reach the server.
            Act("tap Accueil", "tap Mémo");
            Assert.Contains("Lait", _server.Store.Memos.Properties().Single().Value["MEMO"]["lstExp"].Select(entry => (string)entry["sExpOrig"]));
        }

        [Fact]
        public void AProductOpenedByALinkOnTheMemoTabLeadsToTheMemo()
        {
            // The market is Lyon's.
            Onboard("Lyon", Lyon);
            Act("tap Mémo");
            // Product 101 belongs to the Lyon market, hence the Lyon store.
            _phone.Open("tormeliaheyo://marche?id=101");

            Act("tap Ajouter au mémo", "tap Voir mon mémo");

            Assert.Contains("Mon mémo", _phone.Screen);
        }

        [Fact]
        public void TheRatingLinkOpensTheRatingPopinThatBackCloses()
        {
            Onboard();
            Act("tap Mémo");

            _phone.Open("tormeliaheyo://filesAttente/notation");
            Assert.Contains("Comment s'est passé votre passage ?", _phone.Screen);

            // Back closes only the rating popup and leaves the memo tab underneath.
            Act("back");
            Assert.DoesNotContain("Comment s'est passé votre passage ?", _phone.Screen);
            Assert.Contains("Mon mémo", _phone.Screen);
        }

        [Fact]
        public void TheStoreListOpenedByALinkClosesOnceAStoreIsChosen()
        {
            Onboard();
            _phone.Open("tormeliaheyo://magasinliste");

            Act("select Tormelia Villeurbanne");

            // Once a store is chosen the list closes and the session moves to 1432.
            Assert.DoesNotContain("Touchez un magasin pour le choisir.", _phone.Screen);
            Assert.Equal("1432", (string)Session["NO_MAGASIN"]);
        }

        [Fact]
        public void ALinkOfTheAppsOwnSchemeThatTheAppOpensComesBackToIt()
        {
            Onboard("Lyon", Lyon);

            // The link opens within the app and shows the linked product.
            Done(_phone.Tap("En savoir plus"));

            Assert.Contains("Fraises Gariguette", _phone.Screen);
        }

        [Fact]
        public void ASecondStartSendsTheSameDeviceIdAndKeepsTheGrantedLocation()
        {
            Onboard();
            string machine = (string)Session["NO_MACHINE"];
            // The machine id is cleared on the server, so the restart must send it again.
            lock (_server.Store.Lock)
                Session["NO_MACHINE"] = null;

            Restart();
            _phone.Open(SettingsLink);

            // The same id comes back, and location stays granted.
            Assert.Equal(machine, (string)Session["NO_MACHINE"]);
            Assert.Contains(TextResources.Reglages_RGPD_Position + "  Activé", _phone.Screen);
        }

        [Fact]
        public async Task AWalletPairedBeforeARestartOpensOnItsCode()
        {
            OnboardWithCard();
            await PaiementMobileSteps.CreateWalletWithACard(DependencyService.Get<PaiementMobileService>(), "1357");

            Restart();
            foreach (string action in new[] { "tap Plus", "tap Mon compte", "tap Payez vos courses avec votre téléphone" })
                Act(action);

            // After the restart the payment screen opens on the transaction code, not on sign-up.
            Assert.Contains("Code de transaction sécurisé", _phone.Screen);
        }

        [Fact]
        public void AStoreTappedOnTheMapIsChosen()
        {
            Onboard();
            foreach (string action in new[] { "tap Magasin", "tap Changer de magasin", "tap " + TextResources.Magasin_Changer_Carte, "tap Tormelia Villeurbanne" })
                Act(action);

            // A store tapped on the map is chosen by the confirm button.
            Done(_phone.Tap(TextResources.Magasin_Changer_Choisir));

            Assert.Equal("1432", (string)Session["NO_MAGASIN"]);
        }

        [Fact]
        public void AProductVideoProgressesAndStaysWherePaused()
        {
            Onboard();
            _phone.Open("tormeliaheyo://infoproduit?ean=3760000000029");
            Done(_phone.Tap(TextResources.InfoProduit_Video_Voir));
            // Plays for 1.5 s, then pauses; after another 1.5 s the progress must not have moved.
            Thread.Sleep(1500);
            string playing = Progress();

            Done(_phone.Tap("icone_pause"));
            string paused = Progress();
            Thread.Sleep(1500);

            Assert.True(int.Parse(playing) > 0, playing);
            Assert.Equal(paused, Progress());
        }

        /// <summary>
        /// The percentage from the "(progress N%)" marker, or an empty string when it is absent.
        /// </summary>
        string Progress() => Regex.Match(_phone.Screen, @"\(progress (\d+)%\)").Groups[1].Value;

        [Fact]
        public void ScannedProductsFillTheScanAchatBasket()
        {
            OnboardWithCard();
            Act("tap Commencer mes courses");

            foreach (string code in new[] { "3760000000029", "3760000000012" })
            {
                Act("tap " + TextResources.ScanAchat_General_Scanner);
                Act("type \"\" " + code);
            }

            // The total of the two scanned products.
            Assert.Contains("Total : 22,98 €", _phone.Screen);
        }

        [Fact]
        public void EveryRegisteredLinkOpensItsScreenWithoutACrash()
        {
            _phone.Launch(Terminal("1432", Card));
            // A shorter quiet period speeds up the loop over every link.
            _phone.QuietPeriod = TimeSpan.FromMilliseconds(100);
            // Reads the factory's private link table by reflection, so each registered link is
            // opened.
            var links = (IDictionary)typeof(ViewFactory).GetField("_linkViewModelAssociations", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(DependencyService.Get<ViewFactory>());

            foreach (string link in links.Keys.Cast<string>().ToList())
            {
                // Links with a {x} placeholder get 1 as their value.
                _phone.Open("tormeliaheyo://" + Regex.Replace(link, "{x}", "1"));
                Assert.True(_phone.Crashes.Count == 0, link + ": " + _phone.Crashes.FirstOrDefault());
                // Back after each link, so the next one starts from the same screen.
                _phone.Back();
            }

            // Every registered screen whose view model takes no arguments, as a caller opens it: its view with its view model.
            var factory = DependencyService.Get<ViewFactory>();
            var views = (IDictionary)typeof(ViewFactory).GetField("_viewModelViewAssociations", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(factory);
            // Only view models with a parameterless constructor can be built here; each is created
            // on the main thread.
            foreach (Type viewModel in views.Keys.Cast<Type>().Where(type => type.GetConstructor(Type.EmptyTypes) != null))
                Device.BeginInvokeOnMainThread(() => factory.GetFromType<VisualElement>(viewModel));
            Assert.NotNull(_phone.Screen);
            // Reports all crashes together, each by its inner exception's message when there is
            // one.
            Assert.True(_phone.Crashes.Count == 0, string.Join("\n", _phone.Crashes.Select(c => c.InnerException?.Message ?? c.Message)));
        }
    }
}
