/*
 * Exercises the coupons list and manager, coupon scan checks, the scan screen, market
 * availability, the coupon detail carousel, and the memo list manager and screen against the test
 * server, with the card linked in a new session on a fresh app. Every service the store lists is
 * registered, and each alert the app raises is recorded as "Title: Message" and answered at once,
 * so NextAlert can poll for the latest one; Dispose removes that subscription. Queued app work is
 * run by AppWorld.Flush, so several tests flush once or twice before asserting, and
 * DeviceHost.Online takes the device offline where a test needs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Extensions;
using Bill.Models.Compte;
using Bill.Models.Coupons;
using Bill.Models.InfoProduit;
using Bill.Models.Liste;
using Bill.Models.Magasin;
using Bill.Models.Services;
using Bill.Services;
using Bill.UI.Coupons;
using Bill.UI.ListeMemo;
using Bill.UI.Marche;
using Bill.UI.Scan;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Bill.Tests
{
    /// <summary>
    /// Rules the coupons, scan, market and memo screens rest on, run against the server
    /// stand-in: the card 2950972719579 on store 1431, on a fresh device.
    /// </summary>
    [Collection("BillServer")]
    public class ScreensCouponsMemoTests : IDisposable
    {
        const string Card = "2950972719579";
        readonly ServerFixture _server;
        /// <summary>
        /// Alerts are added and read under a lock because the handler and the polling test can run
        /// on different threads.
        /// </summary>
        readonly List<string> _alerts = new List<string>();

        public ScreensCouponsMemoTests(ServerFixture server)
        {
            _server = server.Fresh();
            AppWorld.Fresh();

            // Each test gets a new random token for its session, holding both the store and the
            // card.
            var token = Guid.NewGuid().ToString("N");
            _server.Store.Sessions[token] = new JObject { ["NO_MAGASIN"] = "1431", ["NO_CARTE"] = Card };
            App.AppContext.SetTokenAsync(token).Wait();
            App.AppContext.CurrentMagasin = new Magasin { Id = "1431", Name = "Tormelia Centre" };
            // Registers every service named under the store's SERVICES entry, each pointing at the
            // server's Services route.
            ServiceDescriptor.SetBaseUrls(((JObject)_server.Store.Global["SERVICES"]).Properties().Select(p => new ListeServicesItem
            {
                Code = p.Name, Url = ServerFixture.BaseUrl + "Mobile/api/Services/" + p.Name, IsActive = true
            }).ToList());
            // Answering with SetResult(true) acts as closing the alert, so app code awaiting it
            // carries on.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (sender, alert) =>
            {
                lock (_alerts)
                    _alerts.Add(alert.Title + ": " + alert.Message);
                alert.SetResult(true);
            });
        }

        public void Dispose() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");

        /// <summary>
        /// Polls every 50 ms, waits times (100 gives about 5 seconds), and returns the most recent
        /// alert or null; earlier alerts are not removed, so a later call can return one already
        /// seen.
        /// </summary>
        async Task<string> NextAlert(int waits = 100)
        {
            for (var wait = 0; wait < waits; wait++)
            {
                lock (_alerts)
                    if (_alerts.Any())
                        return _alerts.Last();
                await Task.Delay(50);
            }
            return null;
        }

        [Fact]
        public async Task CouponsAreGroupedByTypeUnderCountedHeadersAndOrderedByEndDate()
        {
            var viewModel = new CouponsViewModel();
            Assert.True(await viewModel.LoadDataFromServer());
            AppWorld.Flush();

            // The month header names the current month and counts its coupons, here 1.
            var ofTheMonth = $"Les bons du mois de {DateTime.Now.ToMonthName()} (1)";
            // Each list is a counted group header, its coupons by end date (1004 before 1003),
            // then the month header and its coupon; the to-add count of 3 counts coupons, not
            // headers.
            Assert.Equal(new[] { "Exclusivités Tormelia Centre (2)", "1004", "1003", ofTheMonth, "1001" }, viewModel.CouponsItemsToAdd.Select(Describe));
            Assert.Equal(new[] { "Rien que pour vous (2)", "2002", "2001", ofTheMonth, "1002" }, viewModel.CouponsItemsOnCard.Select(Describe));
            Assert.Equal(3, viewModel.CouponsItemsToAddCount);
            Assert.Equal("3 jours restants", viewModel.CouponsItemsToAdd.OfType<CouponItem>().First().Coupon.CouponLastRemainingDaysText);

            static string Describe(ICouponItem item) => item is CouponItem coupon ? coupon.Coupon.CouponId : item.ToString();
        }

        [Fact]
        public void ValidCouponsKeepTodayOnAndAreOrderedByEndDateThenId()
        {
            // Each coupon ends at 20:00 on the given day offset.
            Coupon Ending(string id, int days) => new Coupon { CouponId = id, ActivationEndDate = DateTime.Now.Date.AddDays(days).AddHours(20) };
            var info = new CouponsInfo { CouponData = new List<Coupon> { Ending("B3", 2), Ending("B9", -1), Ending("B2", 2), Ending("B5", 0), Ending("B1", 7) } };

            // B9 ended yesterday and is dropped; B5 ending today stays; B2 and B3 share an end
            // date and are ordered by id; null info gives an empty result.
            Assert.Equal(new[] { "B5", "B2", "B3", "B1" }, CouponsManager.GetValidOrderedCoupons(info).Select(c => c.CouponId));
            Assert.Empty(CouponsManager.GetValidOrderedCoupons(null));
        }

        [Fact]
        public async Task ACouponAddedToTheCardIsOnTheCardWhenTheListComesBackFromTheServer()
        {
            // Reading after the add shows whether the server kept coupon 1001 on the card.
            var info = await CouponsManager.GetCouponData(true, CancellationToken.None);

            Assert.True(await CouponsManager.AddCouponIntoCard(info, info.CouponData.Single(c => c.CouponId == "1001")));

            Assert.True((await CouponsManager.GetCouponData(true, CancellationToken.None)).CouponData.Single(c => c.CouponId == "1001").IsCouponOnCard);
        }

        [Fact]
        public async Task ACouponGoesToTheMemoUnderItsNumber()
        {
            // The memo is loaded before the coupon is added to it.
            await ListeMemoManager.Shared.RefreshAsync();
            var coupon = (await CouponsManager.GetCouponData(true, CancellationToken.None)).CouponData.Single(c => c.CouponId == "1001");

            await CouponsManager.AddCouponToMemo(coupon);

            // The memo entry's product id is the coupon id 1001 as a number.
            Assert.Equal(1001, ((ExpMemo)ListeMemoManager.Shared.GetExpressions().Single()).GetMetadata().ProductId);
        }

        [Theory]
        [InlineData("0012345678905", "12345678905", true)]
        [InlineData("3250390000024", "3250390000017", false)]
        [InlineData(null, "3250390000031", true)]
        public async Task AScannedProductIsCheckedAgainstTheCouponsEansOrElseByTheServer(string ean, string scanned, bool concerned)
        {
            // A stored EAN with leading zeros still matches the 11-digit scan, a different EAN is
            // not concerned, and a coupon with no EANs leaves the decision to the server.
            var coupon = new Coupon { CouponId = "1002", CanCheckCoupon = true, EANs = ean == null ? new List<string>() : new List<string> { ean } };

            new CouponOnCardScanListener(coupon).GotScanResult(new ScanResult { BarcodeValue = scanned, BarcodeFormat = "EAN_13" });

            Assert.Equal(concerned ? "Produit concerné: Ce produit est concerné par le bon." : "Oups: Ce produit n'est pas concerné par le bon.", await NextAlert());
        }

        [Theory]
        [InlineData("9900000000017", "Succès !: Mode privé activé avec succès.")]
        [InlineData("1234567890128", "Oups: Le produit 1234567890128 n'est pas référencé dans votre magasin.")]
        [InlineData("3250390000017", null)]
        public async Task TheScanScreenShowsThePrivateModeOrTheServersMessageAndOpensAProductsSheet(string code, string message)
        {
            var viewModel = new SuperScanViewModel();

            viewModel.ScanListener.GotScanResult(new ScanResult { BarcodeValue = code, BarcodeFormat = "EAN_13" });

            // A shorter wait (20 rounds, about one second) when no alert is expected, as a product
            // sheet opens instead.
            Assert.Equal(message, await NextAlert(message == null ? 20 : 100));
            // Scanning stays on only after a server "Oups" message; the success and product-sheet
            // cases leave it off.
            Assert.Equal(message?.StartsWith("Oups") == true, viewModel.IsAnalyzing);
        }

        [Fact]
        public async Task OfflineTheScanScreenScansAgainOnlyOnceItsMessageIsClosed()
        {
            // The recording handler is swapped for one that keeps the alert unanswered, so the
            // test can check the screen while the message is still open.
            var shown = new TaskCompletionSource<AlertArguments>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (sender, alert) => shown.TrySetResult(alert));
            DeviceHost.Online = false;
            var viewModel = new SuperScanViewModel();

            viewModel.ScanListener.GotScanResult(new ScanResult { BarcodeValue = "3250390000017", BarcodeFormat = "EAN_13" });

            var alert = await shown.Task;
            Assert.Equal(TextResources.Scan_ScanControle_PasConnexion, alert.Message);
            // While the offline message is open the screen is not analysing; answering it and
            // flushing turns analysis back on.
            Assert.False(viewModel.IsAnalyzing);
            alert.SetResult(true);
            AppWorld.Flush();
            Assert.True(viewModel.IsAnalyzing);
        }

        [Theory]
        [InlineData(101, true, true)]
        [InlineData(999, true, false)]
        [InlineData(101, false, false)]
        public async Task AMarketProductIsAvailableOnlyWhileTheMarketOffersIt(int productId, bool online, bool available)
        {
            // Product 101 is offered and 999 is not; offline, even 101 is reported unavailable.
            DeviceHost.Online = online;
            Assert.Equal(available, await MarcheDetailViewModel.IsProductAvailable(productId, CancellationToken.None));
        }

        [Fact]
        public async Task ACouponsLinkCarryingOnlyItsIdOpensTheCoupon()
        {
            var detail = new CouponDetailsViewModel();
            // Only the coupon id is passed, as a link carrying nothing else would.
            detail.AddParameter(CouponDetailsViewModel.IdParameterKey, "1003");

            await detail.OnAppearingAsync();
            // The list, then the position it queues.
            AppWorld.Flush();
            AppWorld.Flush();

            Assert.False(detail.NoConnectionNoData);
            Assert.Equal("1003", detail.CouponsList[detail.CarouselPosition].CouponId);
        }

        [Fact]
        public async Task TheLastCouponShownGoesOnTheCardAndLeavesAnEmptyCarousel()
        {
            App.AppContext.CurrentAccount = new AccountPersonalData();
            await App.AppContext.SetFidelityCardNumberAsync(Card);
            var detail = new CouponDetailsViewModel();
            detail.AddParameter(CouponDetailsViewModel.IdParameterKey, "1003");
            // The test expects an empty carousel once coupon 1003 is added, so with this flag it
            // holds only that coupon.
            detail.AddParameter(CouponDetailsViewModel.FromListeMemoKey, "true");
            await detail.OnAppearingAsync();
            AppWorld.Flush();

            detail.AddToCardCommand.Execute(null);
            // Polls every 50 ms, up to about 5 seconds, until the carousel empties.
            for (var wait = 0; wait < 100 && detail.CouponsList.Any(); wait++)
                await Task.Delay(50);
            AppWorld.Flush();

            Assert.Empty(detail.CouponsList);
            Assert.False(detail.CurrentCouponIsOnCard);
        }

        [Fact]
        public async Task ACouponPutOnTheCardFromTheCarouselLeavesTheNextOneShown()
        {
            App.AppContext.CurrentAccount = new AccountPersonalData();
            await App.AppContext.SetFidelityCardNumberAsync(Card);
            var detail = new CouponDetailsViewModel();
            detail.AddParameter(CouponDetailsViewModel.IdParameterKey, "1003");
            detail.AddParameter(CouponDetailsViewModel.FromListeMemoKey, "false");
            await detail.OnAppearingAsync();
            AppWorld.Flush();
            AppWorld.Flush();
            // Records the coupon after the current one before adding, to check that the carousel
            // moves to it.
            var next = detail.CouponsList[detail.CarouselPosition + 1].CouponId;

            detail.AddToCardCommand.Execute(null);
            // Waits until coupon 1003 leaves the list, then flushes so the position update runs.
            for (var wait = 0; wait < 100 && detail.CouponsList.Any(coupon => coupon.CouponId == "1003"); wait++)
                await Task.Delay(50);
            AppWorld.Flush();

            Assert.Equal(next, detail.CouponsList[detail.CarouselPosition].CouponId);
        }

        /// <summary>
        /// Entry array of the store's only memo; Single fails if the store holds none or several.
        /// </summary>
        static JArray ServerMemo(ServerFixture server) => (JArray)server.Store.Memos.Properties().Single().Value["MEMO"]["lstExp"];

        [Fact]
        public async Task AnAddIgnoresBlankLabelsIsTrimmedAndIsRefusedOnceTheListHolds150Entries()
        {
            var memo = ListeMemoManager.Shared;
            await memo.RefreshAsync();

            // A blank label is refused, and surrounding spaces are trimmed before storing.
            Assert.False(await memo.AddAsync("   "));
            Assert.True(await memo.AddAsync("  Lait demi-écrémé "));
            Assert.Equal("Lait demi-écrémé", memo.GetExpressions().Single().ExpressionOrigine);

            // Range(2, 149) adds ids 2 to 150 on the server, which with the first entry makes 150;
            // the sync pulls them in, so the next add is refused with the limit alert.
            foreach (int i in Enumerable.Range(2, 149))
                ServerMemo(_server).Add(new JObject { ["iIdExp"] = i, ["iOrdre"] = i, ["sExpOrig"] = "Produit " + i, ["fValide"] = false, ["fSupprime"] = false, ["dModifSrv"] = "1" });
            await memo.TrySynchronization();
            Assert.False(await memo.AddAsync("Pain"));
            Assert.StartsWith("Attention: Votre liste mémo a atteint le nombre maximal", await NextAlert());
        }

        [Fact]
        public async Task ASyncNumbersNewEntriesSendsRemovalsAndMergesTheEntriesOfOtherDevices()
        {
            var memo = ListeMemoManager.Shared;
            await memo.RefreshAsync();
            await memo.AddAsync("Lait");
            // The second entry carries product metadata whose EAN is checked afterwards.
            await memo.AddAsync("Yaourts nature x 8", "3250390000017", null, new ExpMemoMetadata("Info produit", 0, "3250390000017", null, "Tormelia Centre"));

            // Newest entries come first, and server ids follow the order of adding: Lait got 1,
            // the yogurt got 2.
            Assert.Equal(new[] { "Yaourts nature x 8", "Lait" }, memo.GetExpressions().Select(entry => entry.ExpressionOrigine));
            Assert.Equal(new long[] { 2, 1 }, memo.GetExpressions().Select(entry => entry.ServerId));
            Assert.Equal("3250390000017", ((ExpMemo)memo.GetExpressions().First()).GetMetadata().Ean);
            Assert.Equal(new[] { "Yaourts nature x 8", "Lait" }, ServerMemo(_server).Select(entry => (string)entry["sExpOrig"]));

            // An entry written straight to the server acts as one from another device; removing
            // Lait then sends the removal and brings Café in.
            ServerMemo(_server).Add(new JObject { ["iIdExp"] = 7, ["iOrdre"] = 2, ["sExpOrig"] = "Café", ["fValide"] = false, ["fSupprime"] = false, ["dModifSrv"] = "1" });
            await memo.RemoveExpression(memo.GetExpressions().Last());

            Assert.Equal(new[] { "Yaourts nature x 8", "Café" }, memo.GetExpressions().Select(entry => entry.ExpressionOrigine));
            Assert.Equal(new[] { "Yaourts nature x 8", "Café" }, ServerMemo(_server).Select(entry => (string)entry["sExpOrig"]));
        }

        [Theory]
        [InlineData(false, new[] { "Lait", "Pain" })]
        [InlineData(true, new[] { "Lait" })]
        public async Task EntriesPastTheServersMaximumStayOnTheDeviceUnsyncedUnlessOkOnTheMemoScreensPromptRemovesThem(bool memoShown, string[] kept)
        {
            // Server maximum set to one entry, so the second add goes past it.
            _server.Store.Global["MEMO_MAX_EXPRESSIONS"] = 1;
            var memo = ListeMemoManager.Shared;
            await memo.RefreshAsync();
            await memo.AddAsync("Lait");
            if (memoShown)
                CacheService.Current.AddValueString("LastNav", typeof(ListeMemoView).ToString());

            await memo.AddAsync("Pain");

            if (memoShown)
                Assert.Equal("Attention: Ce produit sera retiré de votre mémo.", await NextAlert());
            // Polls up to about 5 seconds for the removal to bring the list down to the expected
            // size.
            for (var wait = 0; wait < 100 && memo.GetExpressions().Count() > kept.Length; wait++)
                await Task.Delay(50);
            Assert.Equal(kept, memo.GetExpressions().Select(entry => entry.ExpressionOrigine));
            // A synced entry has server id 1; the unsynced one kept on the device has -1; the
            // server holds only Lait in both cases.
            Assert.Equal(new long[] { 1, -1 }.Take(kept.Length), memo.GetExpressions().Select(entry => entry.ServerId));
            Assert.Equal(new[] { "Lait" }, ServerMemo(_server).Select(entry => (string)entry["sExpOrig"]));
        }

        [Fact]
        public async Task TheMemoScreenShowsAnEntryArrivingOffTheUiThreadAsAListNotAsEmpty()
        {
            // Offline, so the add stays on the device and no sync runs.
            DeviceHost.Online = false;
            var memo = ListeMemoManager.Shared;
            await memo.RefreshAsync();
            // The screen is built after the memo is loaded, and the flush runs its queued setup.
            var screen = new ListeMemoViewModel();
            AppWorld.Flush();

            await memo.AddAsync("Lait");
            // The flush delivers the entry added from outside the UI thread to the screen's list.
            AppWorld.Flush();

            Assert.Single(screen.List);
            Assert.False(screen.IsListEmpty);
        }
    }
}
