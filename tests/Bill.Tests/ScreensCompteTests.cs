/*
 * Drives the account, card-enrolment, card-creation wizard, budget, preferences, voucher, ticket
 * and billing view models against the test server, then checks both the view models and what the
 * server's store recorded. The constructor gives each test a fresh server and app, a session keyed
 * "jeton" in the store, and a service list that points each code at the server's Services route.
 * Tests that need a linked card call LinkCard, which writes the card into that same session object
 * so later server calls see it. Async commands are driven through Run, which taps a command and
 * then polls until it can run again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Bill.Core;
using Bill.Models.Compte;
using Bill.Models.Compte.FidelityCardRegistration;
using Bill.Models.Services;
using Bill.Models.Tickets;
using Bill.Services;
using Bill.Tools.Framework;
using Bill.UI.Compte;
using Bill.UI.Compte.BonAchat;
using Bill.UI.Compte.Budget;
using Bill.UI.CreationFid;
using Bill.UI.PCE;
using Bill.UI.Tickets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Bill.Tests
{
    /// <summary>
    /// Rules of the account, card creation, privacy and receipt screens, through their view models
    /// against the server stand-in: the device holds a session on store 1431 (with the seeded card
    /// when a test needs it).
    /// </summary>
    [Collection("BillServer")]
    public class ScreensCompteTests
    {
        /// <summary>
        /// Card number the store holds under Cartes, with its account record, its tries counter and
        /// its password.
        /// </summary>
        const string Card = "2950972719579";
        /// <summary>
        /// Service codes the screens look up; ListServices turns each into an active entry whose
        /// URL is the server's Mobile/api/Services route followed by the code.
        /// </summary>
        static readonly string[] Codes = { "MON_COMPTE_ENREGISTRER_CARTE", "MON_COMPTE_INFORMATIONS", "MON_COMPTE_VERIFICATION_CODE", "MON_COMPTE_CREATION_CARTE",
            "MON_COMPTE_RECUPERER_ACHAT", "PCE_SET_OPTIN", "UPDATE_TICKET_DEMAT", "GET_TICKETS", "LISTE_VOUCHER" };
        readonly ServerFixture _server;
        /// <summary>
        /// Tests read NO_CARTE back from this object to see whether the server linked the card, so
        /// this same instance is the one placed in the store's sessions.
        /// </summary>
        readonly JObject _session = new JObject { ["NO_MAGASIN"] = "1431" };

        public ScreensCompteTests(ServerFixture server)
        {
            // The server is reset before the session is stored in it, and the app singletons are
            // reset before the token is set on them.
            _server = server.Fresh();
            AppWorld.Fresh();
            ListServices();
            // Store writes take the store's lock, as the Account getter's reads do.
            lock (_server.Store.Lock)
                _server.Store.Sessions["jeton"] = _session;
            // A constructor cannot await, so the token call is blocked on with Wait.
            App.AppContext.SetTokenAsync("jeton").Wait();
        }

        // The services of the list, all of them or all but the purchases dashboard.
        static void ListServices(bool withBudget = true)
        {
            // With withBudget false the purchases code MON_COMPTE_RECUPERER_ACHAT is filtered out,
            // so 9 codes become 8 and the budget screen finds no URL for its service.
            ServiceDescriptor.SetBaseUrls(Codes.Where(code => withBudget || code != "MON_COMPTE_RECUPERER_ACHAT")
                .Select(code => new ListeServicesItem { Code = code, Url = ServerFixture.BaseUrl + "Mobile/api/Services/" + code, IsActive = true }).ToList());
        }

        /// <summary>
        /// Account record of the seeded card, read under the store's lock; tests also write through
        /// the returned token, as the email test does with EMAIL, so it is the stored record
        /// itself.
        /// </summary>
        JToken Account
        {
            get { lock (_server.Store.Lock) return _server.Store.Cartes[Card]["MON_COMPTE_INFORMATIONS"]; }
        }

        /// <summary>
        /// Screens that need a linked card need both the card in the session and a current account,
        /// so both are set here.
        /// </summary>
        void LinkCard()
        {
            _session["NO_CARTE"] = Card;
            App.AppContext.CurrentAccount = new AccountPersonalData();
        }

        /// <summary>Runs a command as a tap does and waits until it is done.</summary>
        static async Task Run(CommandAsync command)
        {
            ((ICommand)command).Execute(null);
            // Treats CanExecute turning true again as completion: it polls every 10 ms for at most
            // 500 rounds, about 5 seconds, and returns after that without failing.
            for (int i = 0; i < 500 && !command.CanExecute(null); i++)
                await Task.Delay(10);
        }

        /// <summary>
        /// Opens the base class's protected enrolment flow to the tests; the overridden
        /// registration call does nothing, so only Register drives the flow.
        /// </summary>
        class Enroll : EnrollFidelityViewModelBase
        {
            protected override Task CallFidelityCardRegistration() => Task.CompletedTask;

            /// <summary>
            /// Stays null unless the flow calls back to ask for an email, in which case it holds
            /// the code passed to that callback.
            /// </summary>
            public int? EmailRequiredCode;

            public async Task<bool?> Register(string code, string email = null, bool enabled = true)
            {
                // The button state is set before the flow runs, because the disabled-button case
                // expects no link and no try used.
                IsValidButtonEnable = enabled;
                bool? result = null;
                // The flags true, false, true are the values the email test later expects in
                // CSTSMS, CSTMAIL and CSTPRF; result stays null if the success callback never
                // fires.
                await ProcessFidelityCardRegistration(Card, code, success => result = success, email, true, false, true, required => EmailRequiredCode = required);
                return result;
            }
        }

        /// <summary>
        /// The right code with an enabled button links the card and keeps 3 tries; a wrong code
        /// costs one try (3 becomes 2); a disabled button neither links nor costs a try.
        /// </summary>
        [Theory]
        [InlineData("4826", true, true, 3)]
        [InlineData("0000", true, false, 2)]
        [InlineData("4826", false, false, 3)]
        public async Task ACardIsLinkedOnlyWithItsSecretCodeAndAnEnabledButton(string code, bool enabled, bool linked, int triesLeft)
        {
            Assert.Equal(linked, await new Enroll().Register(code, enabled: enabled));

            Assert.Equal(linked ? Card : null, (string)_session["NO_CARTE"]);
            Assert.Equal(triesLeft, (int)_server.Store.Cartes[Card]["ESSAIS_RESTANTS"]);
        }

        /// <summary>
        /// With no email stored, a missing email gives code 50 and a malformed one gives 51, both
        /// leaving the card unlinked; a valid email links the card and stores the email and optins.
        /// </summary>
        [Theory]
        [InlineData(null, 50)]
        [InlineData("camille@", 51)]
        [InlineData("camille@courriel.fr", null)]
        public async Task ACardWithoutEmailIsLinkedOnceAValidEmailComesWithTheOptins(string email, int? emailRequiredCode)
        {
            Account["EMAIL"] = null;
            var enroll = new Enroll();

            await enroll.Register("4826", email);

            Assert.Equal(emailRequiredCode, enroll.EmailRequiredCode);
            Assert.Equal(emailRequiredCode == null ? Card : null, (string)_session["NO_CARTE"]);
            if (emailRequiredCode == null)
                Assert.Equal(new object[] { email, true, false, true }, new object[] { (string)Account["EMAIL"], (bool)Account["CSTSMS"], (bool)Account["CSTMAIL"], (bool)Account["CSTPRF"] });
        }

        /// <summary>
        /// Birth date is today minus years, minus days: 18 years exactly passes, while days -1
        /// moves the date one day later, one day short of 18; a null gender fails even at 30.
        /// </summary>
        [Theory]
        [InlineData("3", 18, 0, true)]
        [InlineData("3", 18, -1, false)]
        [InlineData(null, 30, 0, false)]
        public void TheInformationStepNeedsCivilityNamesAndAnAdult(string gender, int years, int days, bool canGoOn)
        {
            var step = new UserInformationStepViewModel { Gender = gender, FirstName = "Léa", LastName = "Martin", BirthDate = DateTime.Today.AddYears(-years).AddDays(-days) };

            Assert.Equal(canGoOn, step.GoToNextStepCommand.CanExecute(null));
        }

        /// <summary>
        /// The command runs only with a well-formed email, a mobile number and the terms ticked; a
        /// malformed email or a missing mobile blocks it, as does the row with a home number and
        /// the terms left unticked.
        /// </summary>
        [Theory]
        [InlineData("lea@courriel.fr", "0612345678", null, true, true)]
        [InlineData("lea@courriel.fr", "0612345678", "0478000000", false, false)]
        [InlineData("lea@", "0612345678", null, true, false)]
        [InlineData("lea@courriel.fr", null, null, true, false)]
        public void TheContactStepNeedsAnEmailAMobileAndTheTerms(string email, string mobile, string home, bool terms, bool canGoOn)
        {
            var step = new ContactStepViewModel { Email = email, PhoneNumber = mobile, HomePhoneNumber = home, IsCGUCheck = terms };

            Assert.Equal(canGoOn, step.ValidateContactInfoCommand.CanExecute(null));
        }

        /// <summary>
        /// Three optins answered are not enough; setting the paperless receipt choice, even to
        /// false, counts as the fourth answer and enables validation.
        /// </summary>
        [Fact]
        public void ThePreferencesStepNeedsAnAnswerToEachQuestion()
        {
            var step = new PCEStepViewModel { IsOptinMailActive = true, IsOptinSmsActive = false, IsOptinComActive = false };
            Assert.False(step.ValidatePCECommand.CanExecute(null));

            step.IsTicketDematActive = false;
            Assert.True(step.ValidatePCECommand.CanExecute(null));
        }

        /// <summary>
        /// Matching codes enable the command; "1234" matches but the run creates no card, while
        /// "2580" creates one; codes that differ leave the command disabled and the test stops
        /// there.
        /// </summary>
        [Theory]
        [InlineData("2580", "2580", true)]
        [InlineData("1234", "1234", false)]
        [InlineData("2580", "2581", null)]
        public async Task ThePasswordStepCreatesTheCardOfEveryStepsDataWhenTheTwoCodesMatchAndAreNotTooSimple(string code, string confirmation, bool? created)
        {
            // Card count before the run, so the assertion can expect exactly one more card or
            // none.
            var cards = _server.Store.Cartes.Count;
            var step = new PasswordStepViewModel
            {
                CreationCardPayload = new CreationCardPayload { CiviliteCode = "1", FirstName = "Léa", LastName = "Martin", BirthDate = new DateTime(1990, 4, 2), CodePostal = "69003", City = "Lyon",
                    Email = "lea@courriel.fr", PhoneNumber = "0612345678", IsOptinMailActive = true, IsOptinTicketDematActive = true },
                FirstPasswordInput = code,
                ConfirmPasswordInput = confirmation,
            };

            Assert.Equal(created != null, step.ValidateCreationCommand.CanExecute(null));
            if (created == null)
                return;
            await Run(step.ValidateCreationCommand);

            Assert.Equal(cards + (created.Value ? 1 : 0), _server.Store.Cartes.Count);
            if (created.Value)
            {
                // The new card is taken as the last property of Cartes.
                var card = (JObject)_server.Store.Cartes.Properties().Last().Value;
                // The stored card carries the typed password, the payload's first name and email,
                // CSTMAIL from the mail optin, CSTSMS false as the payload sets no SMS optin, and
                // the paperless receipt flag.
                Assert.Equal(new object[] { "2580", "Léa", "lea@courriel.fr", true, false, true },
                    new object[] { (string)card["MOT_DE_PASSE"], (string)card["MON_COMPTE_INFORMATIONS"]["PRENOM"], (string)card["MON_COMPTE_INFORMATIONS"]["EMAIL"],
                        (bool)card["MON_COMPTE_INFORMATIONS"]["CSTMAIL"], (bool)card["MON_COMPTE_INFORMATIONS"]["CSTSMS"], (bool)card["MON_COMPTE_INFORMATIONS"]["EST_TICKET_DEMAT"] });
            }
        }

        [Fact]
        public async Task TheBudgetSharesEachLevelOfItsParentAndOnlyLinesWithSubCategoriesCanBeOpened()
        {
            LinkCard();
            // Stores the tutorial key as done before the dashboard is built, as the other
            // budget-loading test also does.
            CacheService.Current.AddValueString(BudgetDashboardViewModel.IsDoneTutoKey, true.ToString());
            var budget = new BudgetDashboardViewModel();

            await budget.OnAppearingAsync();

            // Each level is split so that it sums to 100: 81 + 19 at the top, 58 + 42 under the
            // first line.
            Assert.Equal(new[] { ("Alimentaire", 81L), ("Maison", 19L) }, budget.BudgetLines.Select(line => (line.Label, line.CurrentMonthPercentage)));
            var food = budget.BudgetLines[0];
            Assert.Equal(new[] { ("Frais", 58L), ("Épicerie", 42L) }, food.ChildBudgetLines.Select(line => (line.Label, line.CurrentMonthPercentage)));
            // Selecting the parent and then one of its children leaves the parent as the selected
            // line, and only the first top line is marked selected.
            budget.SetSelectedBudgetLine(food);
            budget.SetSelectedBudgetLine(food.ChildBudgetLines[0]);
            Assert.Same(food, budget.SelectedBudgetLine);
            Assert.Equal(new[] { true, false }, budget.BudgetLines.Select(line => line.IsSelected));
        }

        [Fact]
        public async Task TheBudgetLeavesItsLoadingStatesAndKeepsItsFilterWhenTheServiceGivesNoAnswer()
        {
            LinkCard();
            CacheService.Current.AddValueString(BudgetDashboardViewModel.IsDoneTutoKey, true.ToString());
            var budget = new BudgetDashboardViewModel();

            // With no purchases service listed, appearing must still end with IsLoading false.
            ListServices(withBudget: false);
            await budget.OnAppearingAsync();
            Assert.False(budget.IsLoading);

            // Loads once with the service listed so lines and filters exist, then removes the
            // service before tapping a filter, so the tap's call has no service.
            ListServices();
            await budget.OnAppearingAsync();
            ListServices(withBudget: false);
            budget.FilterTappedCommand.Execute(budget.FilterList[0]);
            Assert.False(budget.IsLoadingTransition);
            Assert.False(budget.FilterList[0].IsSelected);

            // Loading a sub-line's children without the service, then flushing queued app work,
            // must also leave the transition flag off.
            await budget.BudgetLines[0].ChildBudgetLines[0].LoadChildrenAction();
            AppWorld.Flush();
            Assert.False(budget.IsLoadingTransition);
        }

        [Fact]
        public void TheBudgetOpensOnlyOnceTheConsentIsTicked()
        {
            var budget = new BudgetDashboardViewModel();
            Assert.False(budget.ValidateCommand.CanExecute(null));

            // Ticking the consent is what enables validation.
            budget.CheckCommand.Execute(null);

            Assert.True(budget.ValidateCommand.CanExecute(null));
        }

        [Fact]
        public async Task ThePreferencesSendTheOptinsAndThePaperlessReceiptChoice()
        {
            LinkCard();
            var preferences = new MesPreferencesViewModel();
            // Current preferences are loaded from the server before any are changed.
            await preferences.LoadDataFromServer();

            preferences.IsOptinSmsActive = true;
            preferences.IsOptinMailActive = false;
            preferences.IsTicketDematActive = true;
            await Run(preferences.ValidPCECommand);

            // SMS, mail and paperless receipt reflect the choices made here; CSTPRF is expected
            // true though this test never sets it.
            Assert.Equal(new[] { true, false, true, true }, new[] { (bool)Account["CSTSMS"], (bool)Account["CSTMAIL"], (bool)Account["CSTPRF"], (bool)Account["EST_TICKET_DEMAT"] });
        }

        [Fact]
        public async Task EachVoucherSaysItsEndDate()
        {
            LinkCard();
            App.AppContext.CurrentMagasin = new Models.Magasin.Magasin { Name = "Tormelia Lyon Part-Dieu" };
            var vouchers = new AllCouponsVoucherViewModel();

            Assert.True(await vouchers.LoadDataFromServer());

            // Vouchers come back in the server's order ending 20, 40 and -3 days from today; the
            // one already past its date is still listed with its date.
            Assert.Equal(new[] { 20, 40, -3 }.Select(days => $"Valable jusqu'au {DateTime.Today.AddDays(days):dd/MM/yyyy} dans votre magasin"),
                vouchers.AllCouponsVoucher.Select(voucher => voucher.VoucherAvailabilityInfo));
        }

        [Fact]
        public async Task TicketsAreGroupedByStoreWithTheStoreOnEachTicketAndTheLastOneMarked()
        {
            LinkCard();
            var tickets = new TicketListViewModel();

            Assert.True(await tickets.LoadAsync(true));

            // Groups are per store with their ticket counts, and every ticket in a group carries
            // that group's store id and name, with IsLast true only on its final ticket.
            Assert.Equal(new[] { ("Tormelia Lyon Part-Dieu", 2), ("Tormelia Villeurbanne", 1) }, tickets.StoreTicketList.Select(group => (group.StoreName, group.Count)));
            Assert.All(tickets.StoreTicketList, group => Assert.All(group, ticket => Assert.Equal((group.StoreId, group.StoreName, ticket == group.Last()), (ticket.TicketStoreId, ticket.TicketStore, ticket.IsLast))));
            Assert.True(tickets.IsTicketDematBannerVisible);
        }

        [Fact]
        public void OnlyUnbilledItemsAreSelectedAndTheSelectionIsWhatGetsBilled()
        {
            var detail = new TicketDetail
            {
                TicketDate = DateTime.Today,
                UnbilledItems = new[] { new Article { ItemId = "1", ItemText = "Yaourts", ItemQuantity = 2 }, new Article { ItemId = "2", ItemText = "Café", ItemQuantity = 1 } }.ToList(),
                BilledItems = new[] { new Article { ItemId = "3", ItemText = "Lessive", ItemQuantity = 1 } }.ToList(),
            };
            var selection = new BillItemsSelectionViewModel(detail);
            var items = selection.TicketItemsList;
            // The quantity prefix appears only above 1: "2X Yaourts" but plain "Café" and
            // "Lessive".
            Assert.Equal(new[] { "2X Yaourts", "Café", "Lessive" }, items.Select(item => item.ItemTextWithQuantity));

            // The first toggle selects both unbilled items and leaves the billed one off.
            selection.ToggleSelectionCommand.Execute(null);
            Assert.Equal(new[] { true, true, false }, items.Select(item => item.IsSelected));
            // Tapping the billed item leaves it unselected; tapping Café deselects it, so only
            // item "1" is billed and the billing is partial.
            selection.ChangeIsSelectedCommand.Execute(items[2]);
            selection.ChangeIsSelectedCommand.Execute(items[1]);
            selection.RequestBillCommand.Execute(null);

            Assert.Equal(new[] { "1" }, detail.ItemsToBeBilled.Select(item => item.ItemId));
            Assert.False(detail.FullBilling);
            // A second toggle clears every selection.
            selection.ToggleSelectionCommand.Execute(null);
            Assert.All(items, item => Assert.False(item.IsSelected));
        }
    }
}
