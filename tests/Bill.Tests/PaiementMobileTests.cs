using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using BillServer;
using Newtonsoft.Json.Linq;
using VelraDor.Droid;
using VelraDor.EntryPoint;
using VelraDor.Model;
using Xamarin.Forms;
using Xunit;

namespace Bill.Tests
{
    /// <summary>The mobile-payment jobs, from the app's payment service to the payment platform stand-in.</summary>
    [Collection("BillServer")]
    public class PaiementMobileTests
    {
        internal const string Card = "2950972719579";
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(ServerFixture.BaseUrl) };
        readonly ServerFixture _server;
        readonly VelraDorSdk _sdk = new VelraDorSdk(BuildEnvironment.MOCK);

        public PaiementMobileTests(ServerFixture server)
        {
            _server = server.Fresh();
            AppWorld.Fresh();
        }

        internal static JObject Post(string path, JObject body) =>
            JObject.Parse(Http.PostAsync(path, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);

        /// <summary>The card's code checked by the app's server (VERIFIER_CARTE): its refresh token lets the platform enrol the user.</summary>
        internal static string RefreshToken()
        {
            var date = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            var hash = Convert.ToHexString(SHA512.HashData(Encoding.UTF8.GetBytes(Card + "4826" + date)));
            return (string)Post("Mobile/api/Services/PAIEMENT_MOBILE_VERIFIER_CARTE", new JObject { ["NUMERO_CARTE_FIDELITE"] = Card, ["DATE"] = date, ["HASH"] = hash })["DONNEES"]["REFRESH_TOKEN"];
        }

        List<byte> Typed(string pin, List<byte> mapping) => pin.Select(d => mapping[d - '0']).ToList();

        /// <summary>The user types a card on the platform's page; the page ends on the URL carrying state and token.</summary>
        internal static (string State, string Token) TypeCardOnPage(string url)
        {
            Assert.Contains("Numéro de carte", Http.GetStringAsync(url).Result);
            var answer = Http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["numero"] = "4970 1012 3456 7890", ["expiration"] = DateTime.Today.AddYears(2).ToString("MMyy") })).Result;
            var end = HttpUtility.ParseQueryString(answer.Headers.Location.Query);
            return (end["state"], end["token"]);
        }

        async Task ReadyWallet(string pin)
        {
            _sdk.SetRefreshToken(RefreshToken());
            Assert.Equal(WalletState.noPwdWalletRequested, (await _sdk.GetWalletState(Card)).IsSuccess() ? _sdk.WalletState : default);
            Assert.True((await _sdk.SetUserInfo(Card, 3, "Camille", "Moreau", "camille.moreau@courriel.fr", "0612345678", new DateTime(2004, 5, 12))).IsSuccess());
            var mapping = _sdk.GetKeyboardMapping();
            Assert.True((await _sdk.CreateWallet(Typed(pin, mapping), mapping)).IsSuccess());
            Assert.Equal(WalletState.activationWalletTokenRequested, _sdk.WalletState);
            var (state, token) = TypeCardOnPage((await _sdk.GetPaymentAddingUrl()).GetPaymentAddingUrl());
            Assert.True((await _sdk.AddPayMethodToken(state, token)).IsSuccess());
            Assert.Equal(WalletState.Ready, _sdk.WalletState);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ABasketScannedAtTheTillIsPaidOnlyWhenTheBankAccepts(bool bankAccepts)
        {
            await ReadyWallet("1357");
            Assert.True((await _sdk.GetBarcode()).IsSuccess());
            var barcode = _server.Store.State["paiement"]["WALLETS"][Card]["BARCODE"].ToString();
            Post("VelraDor/api/till/scan", new JObject { ["Barcode"] = barcode, ["StoreName"] = "Tormelia Lyon", ["Amount"] = 2150 });
            Assert.True(await _sdk.PullBasketInformation(new CancellationTokenSource(5000).Token));
            var basket = _sdk.GetBasketInformation();
            Assert.Equal(2150, basket.Amount);
            if (bankAccepts)
                Payment.SetBankAccepts(_server.Store, true);

            var mapping = _sdk.GetKeyboardMapping();
            Assert.True((await _sdk.Pay(basket, basket.Amount, 0, basket.DefaultPayMethodRef, Typed("1357", mapping), mapping)).IsSuccess());
            var validation = await _sdk.GetBankingValidation();

            Assert.Equal(bankAccepts, validation.IsSuccess());
            if (!bankAccepts)
                Assert.Equal(Failure.REJECTED_BY_THE_BANK, validation.GetFailure());
            Assert.Equal(bankAccepts ? 1 : 0, (await _sdk.GetTransactionList()).GetTransactionList().Trs?.Count ?? 0);
        }

        [Fact]
        public async Task ThreeWrongPinsBlockTheWalletAndARightOneResetsTheCount()
        {
            await ReadyWallet("1357");
            async Task<SdkResponse> Pair(string pin)
            {
                var mapping = _sdk.GetKeyboardMapping();
                return await _sdk.PairWallet(Typed(pin, mapping), mapping);
            }

            Assert.Equal(Failure.AuthenticationFailureTrial1, (await Pair("0000")).GetFailure());
            Assert.True((await Pair("1357")).IsSuccess());
            Assert.Equal(Failure.AuthenticationFailureTrial1, (await Pair("0000")).GetFailure());
            Assert.Equal(Failure.AuthenticationFailureTrial2, (await Pair("0000")).GetFailure());
            Assert.Equal(Failure.WalletBlocked, (await Pair("0000")).GetFailure());

            Assert.True(_sdk.WalletBlocked);
            Assert.Equal(WalletState.isWalletConnected, _sdk.WalletState);
            Assert.Equal(Failure.WalletBlocked, (await _sdk.GetBarcode()).GetFailure());
        }

        [Fact]
        public async Task ThePlatformRefusesARequestNotSignedByThePairedDevice()
        {
            await ReadyWallet("1357");
            var fingerprint = DependencyService.Get<VelraDor.PlatformSpecific.IDeviceFingerprint>().GetDeviceFingerprint();
            var request = new HttpRequestMessage(HttpMethod.Get, "VelraDor/api/paymethods");
            request.Headers.Add("X-Device-Fingerprint", fingerprint);
            request.Headers.Add("X-Signature", DependencyService.Get<VelraDor.PlatformSpecific.IPlatformEncryptionKeyHelper>().SignBase64($"GET transactions\n{fingerprint}\n"));

            var answer = await Http.SendAsync(request);

            Assert.Equal("SystemError", (string)JObject.Parse(await answer.Content.ReadAsStringAsync())["Failure"]);
            Assert.True((await _sdk.GetPayMethods()).IsSuccess());
        }
    }
}
