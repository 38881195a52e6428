using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Bill.Services.PaiementMobile;
using Newtonsoft.Json.Linq;
using VelraDor.Model;
using Xunit;
using static Bill.Services.PaiementMobile.PaiementMobileServiceExtensions;

namespace Bill.Tests
{
    /// <summary>The steps of the mobile-payment jobs that the tests share: the app's server and the platform's card page as the user goes through them.</summary>
    static class PaiementMobileSteps
    {
        internal const string Card = "2950972719579";
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(ServerFixture.BaseUrl) };

        internal static JObject Post(string path, JObject body) =>
            JObject.Parse(Http.PostAsync(path, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);

        /// <summary>The card's code checked by the app's server (VERIFIER_CARTE): its refresh token lets the platform enrol the user.</summary>
        internal static string RefreshToken()
        {
            var date = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            var hash = Convert.ToHexString(SHA512.HashData(Encoding.UTF8.GetBytes(Card + "4826" + date)));
            return (string)Post("Mobile/api/Services/PAIEMENT_MOBILE_VERIFIER_CARTE", new JObject { ["NUMERO_CARTE_FIDELITE"] = Card, ["DATE"] = date, ["HASH"] = hash })["DONNEES"]["REFRESH_TOKEN"];
        }

        /// <summary>A PIN typed on the shuffled keypad: the keypad sends mapping[digit].</summary>
        internal static (List<byte> Pin, List<byte> Mapping) Typed(PaiementMobileService service, string pin)
        {
            var mapping = service.GetKeyboardMapping();
            return (pin.Select(d => mapping[d - '0']).ToList(), mapping);
        }

        /// <summary>The user types a card on the platform's page; the page ends on the URL carrying state and token.</summary>
        internal static (string State, string Token) TypeCardOnPage(string url)
        {
            Assert.Contains("Numéro de carte", Http.GetStringAsync(url).Result);
            var answer = Http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["numero"] = "4970 1012 3456 7890", ["expiration"] = DateTime.Today.AddYears(2).ToString("MMyy") })).Result;
            var end = HttpUtility.ParseQueryString(answer.Headers.Location.Query);
            return (end["state"], end["token"]);
        }

        /// <summary>The wizard's steps: the card's code, the user's details, a new PIN, then a card typed on the platform's page.</summary>
        internal static async Task CreateWalletWithACard(PaiementMobileService service, string pin)
        {
            service.SetRefreshToken(RefreshToken());
            Assert.True(await service.SetUserInfo(Card, PaiementMobileGender.Mme, "Camille", "Moreau", "camille.moreau@courriel.fr", "0612345678", new DateTime(2004, 5, 12)));
            var (typed, mapping) = Typed(service, pin);
            Assert.True(await service.CreateWallet(typed, mapping));
            Assert.Equal(WalletState.activationWalletTokenRequested, service.WalletState);

            var (state, token) = TypeCardOnPage(await service.GetPaymentAddingUrl());
            await service.AddPaymentMethodToken(new AddPaymentMethodResult(state, token));
        }
    }
}
