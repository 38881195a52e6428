/*
 * Checks start-screen rules against the shared server fixture under the MOCK_LOCAL configuration.
 * It covers store search and nearest-store grouping on the store-choice screen, which tile type a
 * home block name maps to, and the opening-hours text of the day. Store lists fill in the
 * background, so tests poll with WaitFor before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Models.Compte;
using Bill.Models.Home;
using Bill.Models.Magasin;
using Bill.Models.Services;
using Bill.Tools.Framework;
using Bill.UI.Home;
using Bill.UI.Magasin;
using Bill.UI.OnBoarding;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Bill.Tests
{
    /// <summary>
    /// Rules of the start screens: the store search and the nearest stores of the store choice,
    /// which tile the home shows for a block, and the opening-hours text of the day.
    /// </summary>
    [Collection("BillServer")]
    public class ScreensHomeMagasinTests
    {
        readonly ServerFixture _server;

        public ScreensHomeMagasinTests(ServerFixture server)
        {
            _server = server.Fresh();
            AppWorld.Fresh();
            ConfigurationSettings.CurrentConfig = "MOCK_LOCAL";
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart (about five seconds), and returns the last read. That
        /// read may still be null, which then fails the caller's assertion.
        /// </summary>
        static async Task<T> WaitFor<T>(Func<T> read) where T : class
        {
            for (int i = 0; i < 100 && read() == null; i++)
                await Task.Delay(50);
            return read();
        }

        [Theory]
        [InlineData("69", "1431 1432")]          // two digits: a department
        [InlineData("38000", "2040")]            // a zip code
        [InlineData("69999", "1431 1432")]       // an unknown zip code: its department
        [InlineData("VILLEUR", "1432")]          // a name, whatever the case
        [InlineData("Paris", "")]
        public async Task StoreSearchFindsByDepartmentZipCodeOrName(string search, string expectedIds)
        {
            var choice = new OnBoardingSelectMagasinViewModel();
            choice.SearchText = search;

            var groups = await WaitFor(() => choice.GroupedMagasins);

            // Ids are joined across groups in display order, so Paris, matching nothing, gives an
            // empty string.
            Assert.Equal(expectedIds, string.Join(" ", groups.SelectMany(g => g).Select(m => m.Id)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task StoreChoiceShowsTheFiveNearestStoresFirstWhenLocationIsAllowed(bool allowed)
        {
            var stores = (JArray)_server.Store.Global["LISTE_MAGASINS"];
            // Adds four stores 0.1 to 0.4 degrees south of the device location, nearer than the
            // fixture's own stores. With 2040 they make up the five nearest, listed closest first.
            for (int i = 1; i <= 4; i++)
                stores.Add(new JObject { ["NO_MAGASIN"] = $"90{i}", ["NOM_MAGASIN"] = $"Tormelia Sud {i}", ["LATITUDE"] = 45.0 - i * 0.1, ["LONGITUDE"] = 5.0,
                    ["ADRESSE"] = "1 rue du Sud", ["Ville"] = $"Sud {i}", ["CODE_POSTAL"] = "26000", ["DEPARTEMENT"] = "26 - Drôme" });
            DeviceHost.GrantPermissions = allowed;
            DeviceHost.Location = new Location(45.0, 5.0);
            var choice = new OnBoardingSelectMagasinViewModel();

            await choice.OnAppearingAsync();
            // When location is allowed, it also waits for the nearby group to come first, since
            // that group can arrive in a later update of the list.
            var groups = await WaitFor(() => choice.GroupedMagasins?.Count > 0 && (!allowed || choice.GroupedMagasins[0].Key == TextResources.Tuto_SelectionMagasin_Autours) ? choice.GroupedMagasins : null);

            // Department groups are ordered by key whether or not the nearby group is shown.
            var departments = groups.Where(g => g.Key != TextResources.Tuto_SelectionMagasin_Autours).Select(g => g.Key);
            Assert.Equal(new[] { "26 - Drôme", "38 - Isère", "69 - Rhône" }, departments);
            Assert.Equal(allowed, groups[0].Key == TextResources.Tuto_SelectionMagasin_Autours);
            if (allowed)
            {
                Assert.Equal(new[] { "901", "902", "903", "904", "2040" }, groups[0].Select(m => m.Id));
                Assert.All(groups[0], m => Assert.True(m.DisplayDistance && m.Distance > 0));
            }
        }

        [Theory]
        [InlineData("User", true, 0, 0, typeof(Home_UserFid))]
        [InlineData("User", false, 0, 0, typeof(Home_UserNoFid))]
        [InlineData("PCEIncitation", true, 3, 0, typeof(Home_PCEIncitation))]
        [InlineData("PCEIncitation", true, 4, 0, null)]       // e-mail given: nothing to ask
        [InlineData("PCEIncitation", true, 0, 0, null)]       // no status sent
        [InlineData("LeMarche", false, 0, 2, typeof(Home_LeMarche))]
        [InlineData("LeMarche", false, 0, 0, null)]
        [InlineData("FastPass", false, 0, 0, typeof(Home_FastPass))]
        [InlineData("Grattage", false, 0, 0, null)]           // games need a card
        public void HomeShowsTheTileOfTheBlockThatFitsTheState(string block, bool withAccount, int pceStatus, int marketProducts, Type expected)
        {
            // Only FASTPASS is listed and active while the block type is chosen.
            ServiceDescriptor.SetBaseUrls(new List<ListeServicesItem> { new ListeServicesItem { Code = "FASTPASS", Url = ServerFixture.BaseUrl + "Pages/FastPass", IsActive = true } });
            App.AppContext.CurrentAccount = withAccount ? new AccountPersonalData() : null;
            var home = new HomeViewModel
            {
                HomeInformation = new HomeInformation
                {
                    NbProductInMarket = marketProducts,
                    PCEStatus = pceStatus == 0 ? null : new PCEStatusInformations { Status = (PCEStatusInformations.PCEStatus)pceStatus }
                }
            };

            // A null expected type means the block shows no tile in that state.
            Assert.Equal(expected, HomeBlockFactory.GetAppropriateBlockType(block, home));
        }

        [Theory]
        [InlineData(60, 120, false, "Ouvre à")]
        [InlineData(-60, 120, false, "Ferme à")]
        [InlineData(-120, 60, false, "Fermé")]
        [InlineData(null, 60, false, "Ferme à")]
        [InlineData(-60, 120, true, "Fermé")]                  // today's exceptional closing wins
        public void StoreHeaderGivesTodaysOpeningHoursText(int? opensIn, int fromOpeningToClosing, bool closedExceptionallyToday, string expected)
        {
            var now = DateTime.Now.TimeOfDay;
            TimeSpan? opening = opensIn == null ? (TimeSpan?)null : now.Add(TimeSpan.FromMinutes(opensIn.Value));
            // Closing is opensIn plus fromOpeningToClosing minutes from now. With opensIn null it
            // is simply fromOpeningToClosing minutes away, for example 60.
            var closing = now.Add(TimeSpan.FromMinutes(opensIn.GetValueOrDefault() + fromOpeningToClosing));
            // Turns DayOfWeek, with Sunday as 0, into an Order from 1 for Monday to 7 for Sunday:
            // Sunday gives (0+6)%7+1 = 7 and Monday gives 1.
            var today = ((int)DateTime.Now.DayOfWeek + 6) % 7 + 1;
            App.AppContext.CurrentMagasin = new Models.Magasin.Magasin
            {
                Name = "Tormelia Lyon Part-Dieu",
                Horaires = new List<Horaire> { new Horaire { Order = today % 7 + 1 }, new Horaire { Order = today, HoraireDebut = opening, HoraireFin = closing } },
                HorairesExceptionnels = closedExceptionallyToday ? new List<Horaire> { new Horaire { Date = DateTime.Today, IsFermetureExceptionnel = true } } : null
            };

            var store = new MagasinViewModel();

            // With 60 and 120 the store opens in an hour, so the opening is shown. With -60 and
            // 120 it opened an hour ago and closes in an hour, so the closing is shown. With -120
            // and 60 it closed an hour ago.
            var hour = expected == "Ouvre à" ? opening.Value : closing;
            // Apart from Fermé alone, the text is the label plus the hour as HHhMM, for example
            // "Ferme à 18h05".
            Assert.Equal(expected == "Fermé" ? expected : $"{expected} {hour.Hours:00}h{hour.Minutes:00}", store.MagasinHoraire);
            // Building the view model records today as the date its hours were computed for.
            Assert.Equal(DateTime.Today, App.AppContext.CurrentHoraireComputed);
        }
    }
}
