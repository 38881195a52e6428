using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidHost;
using Bill.Data;
using Bill.Droid;
using Bill.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Bill.Tests
{
    /// <summary>The app started as a user starts it (the phone launching MainActivity), against the server stand-in.</summary>
    [Collection("BillServer")]
    public sealed class StartJobsTests : IDisposable
    {
        const string Card = "2950972719579";
        const string OtherCard = "2950972000028";
        const string Grenoble = "Tormelia Grenoble Europole";
        const string GrenobleAddress = "8 place Robert Schuman";
        const string SettingsLink = "tormeliaheyo://compte/reglages";

        readonly ServerFixture _server;
        Phone _phone;

        public StartJobsTests(ServerFixture server)
        {
            _server = server.Fresh();
            AppWorld.Fresh();
            _phone = new Phone(typeof(MainActivity), "jobs", fresh: true);
        }

        public void Dispose() => _phone.Dispose();

        // The one device's session on the server.
        JObject Session => (JObject)_server.Store.Sessions.Properties().Single().Value;

        // The device tags the app handed the push SDK since call number <paramref name="from"/>.
        static Bundle[] TagsSent(int from)
            => JavaSide.Calls.Skip(from).Where(c => c.MethodName == "updateDeviceInfo").Select(c => (Bundle)c.Arguments[0]).ToArray();

        bool HasSession(string carte, string magasin)
            => _server.Store.Sessions.Properties().Any(s => (string)s.Value["NO_CARTE"] == carte && (string)s.Value["NO_MAGASIN"] == magasin);

        static void Done(string error) => Assert.Null(error);

        // One action line as the host reads it (see Phone.Do); it must find what it acts on.
        void Act(string action) => Assert.False(_phone.Do(action).Contains("\n!! "), action + " failed on:\n" + _phone.Screen);

        // A first run on a company device up to the store choice: skip the slides, take the local back end.
        void ToStoreChoice()
        {
            _phone.Launch();
            Done(_phone.Tap(TextResources.Tuto_Bouton_Passer));
            Done(_phone.Pick("EnvironmentChoicePicker", "MOCK_LOCAL"));
            Done(_phone.Tap(TextResources.Tuto_Presentation_Choisir));
        }

        // Then search the store and choose it; the home tab's first display asks for notifications: no thanks.
        string Onboard()
        {
            ToStoreChoice();
            Done(_phone.Type("", "Grenoble"));
            Done(_phone.Select(Grenoble));
            Assert.Contains(TextResources.Notification_Demande_Titre, _phone.Screen);
            Done(_phone.Tap(TextResources.Notification_Demande_Refuser));
            return _phone.Screen;
        }

        // Onboarded, then started again.
        string Restart()
        {
            _phone.Dispose();
            _phone = new Phone(typeof(MainActivity), "jobs");
            _phone.Launch();
            return _phone.Screen;
        }

        static Intent Terminal(string magasin, string carte)
            => new Intent(Intent.ActionMain).PutExtra(MainActivity.MagasinExtra, magasin).PutExtra(MainActivity.CarteExtra, carte);

        [Fact]
        public void FirstRunOnACompanyDeviceGoesFromTheSlidesThroughTheStoreChoiceToTheHomeTab()
        {
            _phone.Launch();
            Assert.Contains(TextResources.Tuto_Presentation_DescriptionSolde, _phone.Screen);

            string home = Onboard();

            Assert.Contains(TextResources.TabBar_General_Accueil, home);
            Assert.Contains(Grenoble, home);
            Assert.Equal("2040", (string)Session["NO_MAGASIN"]);
            Assert.Empty(_phone.Crashes);
        }

        [Fact]
        public void StoreSearchShowsTheStoresOfTheZipCodeTyped()
        {
            ToStoreChoice();
            Done(_phone.Type("", "69100"));

            Assert.Contains("Tormelia Villeurbanne", _phone.Screen);
            Assert.DoesNotContain("Tormelia Lyon Part-Dieu", _phone.Screen);
        }

        [Fact]
        public void AnOfflineFirstRunSaysTheStoresCannotLoad()
        {
            _phone.Launch();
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

            Assert.NotEqual(home, _phone.Screen);
            if (shown != null)
                Assert.Contains(shown, _phone.Screen);
            Done(_phone.Tap(TextResources.TabBar_General_Accueil));
            Assert.Equal(home, _phone.Screen);
        }

        [Fact]
        public void AnAppLinkOpensItsScreenAndBackPopsItThenReturnsHomeFromTheTabRoot()
        {
            Onboard();
            string home = Restart();

            Done(_phone.Tap(TextResources.TabBar_General_Plus));
            string more = _phone.Screen;

            _phone.Open(SettingsLink);
            Assert.Contains("Version 1.0 (1)", _phone.Screen);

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

            int calls = JavaSide.Calls.Count;
            _phone.Open("tormeliaheyo://marche?magasinId=1432");
            Assert.Contains(TextResources.Notification_ChangerMagasin_Question, _phone.Screen);
            Done(_phone.Tap(TextResources.Commun_PopUp_Oui));

            Assert.Equal("1432", (string)Session["NO_MAGASIN"]);
            Assert.Contains(TagsSent(calls), tags => tags.GetString("magasincourant") == "1432");
        }

        [Fact]
        public void TerminalModeStartsOnTheGivenStoreAndCardAndALaterCardReloadsTheAccount()
        {
            int calls = JavaSide.Calls.Count;
            _phone.Launch(Terminal("1432", Card));

            Assert.Contains("Tormelia Villeurbanne", _phone.Screen);
            Assert.All(TagsSent(calls), tags => Assert.Equal(new[] { "optin_pay" }, tags.KeySet()));
            Assert.True(HasSession(Card, "1432"));

            _phone.Deliver(Terminal("1432", OtherCard));

            Assert.True(HasSession(OtherCard, "1432"));
            Assert.Empty(_phone.Crashes);
        }

        [Fact]
        public void SleepRestoresNormalBrightness()
        {
            _phone.Launch(Terminal("1432", Card));
            Done(_phone.Tap("Ma carte"));
            Assert.Contains("brightness: 1", _phone.Records);

            _phone.Sleep();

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
            Done(_phone.Tap(TextResources.TabBar_General_Magasin));

            _phone.Deliver(Phone.ParseIntent($"{MainActivity.NotificationTypeExtra}={typeAction} {MainActivity.NotificationMagasinExtra}=2040"));

            Assert.DoesNotContain(GrenobleAddress, _phone.Screen);
            Assert.Contains(shown ?? home, _phone.Screen);
        }

        [Fact]
        public void ANotificationForAnotherStoreShowsItsMessageAndAsksToSwitch()
        {
            Onboard();
            Restart();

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
            int calls = JavaSide.Calls.Count;

            Done(_phone.Tap(TextResources.Notification_Demande_Accepter));

            Assert.Equal(new[] { ("optin_jeux", "Y"), ("optin_comm", "Y") },
                TagsSent(calls).Select(tags => (tags.KeySet().Single(), tags.GetString(tags.KeySet().Single()))));
        }

        [Fact]
        public void ACardLoginTagsTheClientAndFirstName()
        {
            Onboard();
            Done(_phone.Tap(TextResources.Compte_EnregistrementCarte_SousTitreVue));
            Done(_phone.Tap(TextResources.Compte_EnregistrementCarte_ValidationCarte));
            Done(_phone.Type(TextResources.Compte_LoginCarte_NumeroCarte, Card));
            int calls = JavaSide.Calls.Count;

            // The fourth digit of the code validates.
            Done(_phone.Type(TextResources.Compte_LoginCarte_CodeSecret, "4826"));

            Assert.Contains(TagsSent(calls), tags => tags.GetString("clientid") == Card && tags.GetString("prenom") == "Camille");
        }

        [Fact]
        public void ThePhonesMemoEntriesAreKeptWhenACardLogsIn()
        {
            Onboard();
            foreach (string entry in new[] { "Lait", "Pain" })
            {
                Done(_phone.Tap(TextResources.TabBar_General_Memo));
                Done(_phone.Tap(TextResources.ListeMemo_General_AjoutProduit));
                Done(_phone.Type(TextResources.ListeMemo_Ajout_Recherche, entry));
            }
            Done(_phone.Tap(TextResources.TabBar_General_Accueil));
            Done(_phone.Tap(TextResources.Compte_EnregistrementCarte_SousTitreVue));
            Done(_phone.Tap(TextResources.Compte_EnregistrementCarte_ValidationCarte));
            Done(_phone.Type(TextResources.Compte_LoginCarte_NumeroCarte, Card));
            Done(_phone.Type(TextResources.Compte_LoginCarte_CodeSecret, "4826"));

            Done(_phone.Tap(TextResources.TabBar_General_Memo));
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

            Assert.Equal(new[] { ("trackViewAppear", "MonMagasin"), ("trackViewDisappear", "MonMagasin") },
                JavaSide.Calls.Skip(calls).Where(c => c.MethodName.StartsWith("trackView")).Select(c => (c.MethodName, c.Arguments.Single()?.ToString())));
        }

        [Fact]
        public void ThePushTokenAndTheDeviceIdTheSdkHandsReachTheServer()
        {
            Onboard();
            Restart();

            Done(_phone.Answer("getPushToken", "jeton-push-1"));
            Done(_phone.Answer("getDeviceId", "5f3a9c"));

            Assert.Equal(("jeton-push-1", "ANDROID", "5f3a9c"), ((string)Session["NO_JETON_NOTIF"], (string)Session["CODE_SERVICE_NOTIF"], (string)Session["MOBINAUT_ID"]));
        }

        [Fact]
        public void AWebPageScreenShowsThePageOnceLoaded()
        {
            Onboard();
            Done(_phone.Tap(TextResources.TabBar_General_Plus));
            Done(_phone.Tap("Billetterie"));

            Assert.Contains("Concert symphonique", _phone.Screen);
            Assert.DoesNotContain("(loading)", _phone.Screen);
        }

        // The payment sign-up: the card's code, a phone checked by SMS, the terms, a PIN twice, then a card typed
        // on the platform's page, which ends on the address the app intercepts.
        [Fact]
        public void ACardTypedOnThePaymentPlatformsPageIsAddedToTheNewWallet()
        {
            Onboard();
            string[] pin = { "tap 1", "tap 3", "tap 5", "tap 7" };
            foreach (string action in new[] { "tap Enregistrez votre carte de fidélité", "tap J'ai déjà une carte", "type Numéro de carte " + Card, "type Code secret 4826",
                "tap Plus", "tap Mon compte", "tap Payez vos courses avec votre téléphone", "type Code secret 4826", "type \"\" 612345678" })
                Act(action);
            string sms;
            lock (_server.Store.Lock)
                sms = (string)_server.Store.Global["sms"].Last["TEXTE"];
            _phone.ReceiveSms(sms);
            foreach (string action in new[] { "tap Suivant", "tap Lire les conditions générales", "tap J'ai lu et j'accepte", "tap Suivant" }.Concat(pin).Concat(pin)
                .Concat(new[] { "tap Ajouter une carte", "type Numéro de carte 4970 1012 3456 7890", "type Expiration 1229", "tap Valider" }))
                Act(action);

            Assert.Contains("XXXX XXXX XXXX 7890", _phone.Screen);
        }

        [Fact]
        public void EveryRegisteredLinkOpensItsScreenWithoutACrash()
        {
            _phone.Launch(Terminal("1432", Card));
            _phone.QuietPeriod = TimeSpan.FromMilliseconds(100);
            var links = (IDictionary)typeof(ViewFactory).GetField("_linkViewModelAssociations", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(DependencyService.Get<ViewFactory>());

            foreach (string link in links.Keys.Cast<string>().ToList())
            {
                _phone.Open("tormeliaheyo://" + Regex.Replace(link, "{x}", "1"));
                Assert.True(_phone.Crashes.Count == 0, link + ": " + _phone.Crashes.FirstOrDefault());
                _phone.Back();
            }

            // Every registered screen whose view model takes no arguments, as a caller opens it: its view with its view model.
            var factory = DependencyService.Get<ViewFactory>();
            var views = (IDictionary)typeof(ViewFactory).GetField("_viewModelViewAssociations", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(factory);
            foreach (Type viewModel in views.Keys.Cast<Type>().Where(type => type.GetConstructor(Type.EmptyTypes) != null))
                Device.BeginInvokeOnMainThread(() => factory.GetFromType<VisualElement>(viewModel));
            Assert.NotNull(_phone.Screen);
            Assert.True(_phone.Crashes.Count == 0, string.Join("\n", _phone.Crashes.Select(c => c.InnerException?.Message ?? c.Message)));
        }
    }
}
