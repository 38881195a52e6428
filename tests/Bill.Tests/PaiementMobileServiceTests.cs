/*
 * Drives the app's mobile-payment service against the shared server fixture: wallet creation and
 * removal, paying a basket scanned at the till, wrong PINs and the message for each failure. Each
 * test resets the fixture and the app, then clears the service before use. The PIN screen is
 * played by a handler on OnPinRequired that types the given PINs in turn, and the failures the
 * service reports are checked afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bill.Services.PaiementMobile;
using BillServer;
using Newtonsoft.Json.Linq;
using VelraDor.Model;
using Xamarin.Forms;
using Xunit;
using static Bill.Services.PaiementMobile.PaiementMobileServiceExtensions;
using static Bill.Tests.PaiementMobileSteps;

namespace Bill.Tests
{
    /// <summary>The mobile-payment jobs through the app's PaiementMobileService, against the payment platform stand-in.</summary>
    [Collection("BillServer")]
    public class PaiementMobileServiceTests
    {
        /// <summary>
        /// The PIN the wallet is created with, so a payment goes through only once this one is
        /// typed.
        /// </summary>
        const string Pin = "1357";
        readonly ServerFixture _server;
        readonly PaiementMobileService _service;

        public PaiementMobileServiceTests(ServerFixture server)
        {
            _server = server.Fresh();
            AppWorld.Fresh();
            _service = DependencyService.Get<PaiementMobileService>();
            // Waited on synchronously because a constructor cannot await.
            _service.ClearAsync().Wait();
        }

        /// <summary>The PIN screen: each time the service asks, the user types the next PIN; the failures it is told of are kept.</summary>
        List<Failure> TypesOnPinScreen(params string[] pins)
        {
            // This list fills later, as the service reports failures, so callers read it only
            // after their payment call has returned.
            var told = new List<Failure>();
            var next = 0;
            _service.OnPinRequired = () => Task.Run(async () =>
            {
                while (next < pins.Length)
                {
                    // Each try asks for a fresh keypad mapping, since a new mapping invalidates
                    // the previous one.
                    var typed = Typed(_service, pins[next++]);
                    var done = new TaskCompletionSource<bool>();
                    _service.OnPinResponse(new PaiementMobileAuthenticationResult
                    {
                        EncodedPin = typed.Pin, Mapping = typed.Mapping,
                        ActionOnSuccess = () => done.TrySetResult(true),
                        ActionOnError = failure => { told.Add(failure); done.TrySetResult(false); },
                    });
                    // Waits for the service's verdict before the next PIN. The loop stops at the
                    // first success or when the PINs run out.
                    if (await done.Task)
                        return;
                }
            });
            return told;
        }

        Task CreateWalletWithACard() => PaiementMobileSteps.CreateWalletWithACard(_service, Pin);

        [Fact]
        public async Task AWalletIsCreatedGetsACardAndIsRemoved()
        {
            Assert.False(await _service.WalletExist(true));
            await CreateWalletWithACard();

            Assert.True(await _service.WalletExist(true));
            Assert.Equal(WalletState.Ready, _service.WalletState);
            var card = Assert.Single(await _service.GetPaymentMethodsAsync());
            Assert.True(card.DefaultCard);
            // Only the last four digits of the card typed on the platform's page stay visible.
            Assert.Equal("XXXX XXXX XXXX 7890", card.NumberLabel);

            Assert.True(await _service.RemoveWallet());
            Assert.False(await _service.WalletExist(true));
            // Removing the wallet also clears the server's wallet record for the loyalty card.
            Assert.Null(_server.Store.State["paiement"]["WALLETS"][Card]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ABasketScannedAtTheTillIsPaidOnlyWhenTheBankAccepts(bool bankAccepts)
        {
            await CreateWalletWithACard();
            var barcode = await _service.GetBarcode();
            Assert.Equal(25, barcode.Length);
            // The till scan is posted straight to the fixture, as a till would, for an amount of
            // 2150.
            Post("VelraDor/api/till/scan", new JObject { ["Barcode"] = barcode, ["StoreName"] = "Tormelia Lyon", ["Amount"] = 2150 });
            Assert.True(await _service.PullBasketInformation(new CancellationTokenSource(5000).Token));
            var basket = _service.GetBasketInformation();
            if (bankAccepts)
                Payment.SetBankAccepts(_server.Store, true);

            var told = TypesOnPinScreen("0000", Pin);
            // Of the 2150, 1000 is taken from the card's loyalty balance and the rest from the
            // card. The first PIN is wrong and the second right, so exactly one failure is
            // reported.
            var payment = await _service.ValidPayment(basket, basket.Amount - 1000, 1000, basket.DefaultPayMethodRef);
            var validation = await _service.GetBankingValidation();

            Assert.Equal(new[] { Failure.AuthenticationFailureTrial1 }, told);
            // The payment step succeeds even when the bank refuses, because the refusal shows only
            // in the banking validation.
            Assert.True(payment.IsSuccess());
            Assert.Equal(bankAccepts, validation.IsSuccess());
            if (!bankAccepts)
                Assert.Equal(Failure.REJECTED_BY_THE_BANK, validation.GetFailure());
            var paid = (await _service.GetTransactionList()).GetTransactionList().Trs;
            // A refused payment leaves no transaction list at all (null), not an empty one.
            Assert.Equal(bankAccepts ? new[] { 2150 } : null, paid?.Select(t => t.Amount));
            // The 1000 equals 10.0 of the balance: accepted, 42.3 drops to 32.3; refused, it stays
            // 42.3.
            Assert.Equal(bankAccepts ? 32.3m : 42.3m, (decimal)_server.Store.Cartes[Card]["MON_COMPTE_INFORMATIONS"]["SOLDE_CARTE_FIDELITE_NUMERIQUE"]);
        }

        [Fact]
        public async Task ThreeWrongPinsAtPaymentBlockTheWallet()
        {
            await CreateWalletWithACard();
            Post("VelraDor/api/till/scan", new JObject { ["Barcode"] = await _service.GetBarcode(), ["StoreName"] = "Tormelia Lyon", ["Amount"] = 990 });
            await _service.PullBasketInformation(new CancellationTokenSource(5000).Token);
            var basket = _service.GetBasketInformation();

            var told = TypesOnPinScreen("0000", "1111", "2222");
            var payment = await _service.ValidPayment(basket, basket.Amount, 0, basket.DefaultPayMethodRef);

            // Three wrong PINs report the first and second failed trials and then WalletBlocked.
            Assert.Equal(new[] { Failure.AuthenticationFailureTrial1, Failure.AuthenticationFailureTrial2, Failure.WalletBlocked }, told);
            Assert.Equal(Failure.WalletBlocked, payment.GetFailure());
            Assert.True(_service.WalletBlocked);
            // Once blocked, the wallet state drops back to isWalletConnected, as the blocked row
            // of the state theory expects.
            Assert.Equal(WalletState.isWalletConnected, _service.WalletState);
        }

        [Theory]
        [InlineData(Failure.BadPin, "Code incorrect", "incorrect")]
        [InlineData(Failure.AuthenticationFailureTrial1, "Code incorrect", "2 essais")]
        [InlineData(Failure.AuthenticationFailureTrial2, "Code incorrect", "1 essai")]
        [InlineData(Failure.WalletBlocked, "Compte bloqué", "bloqué")]
        [InlineData(Failure.WalletDeleted, "Compte supprimé", "n'existe plus")]
        [InlineData(Failure.SystemError, "Oups", "erreur technique")]
        [InlineData(Failure.NetworkError, "Oups", "connexion")]
        [InlineData(Failure.REJECTED_BY_THE_BANK, "Paiement refusé", "refusé")]
        [InlineData(Failure.BANK_IS_UNREACHABLE, "Paiement refusé", "pas pu être jointe")]
        [InlineData(Failure.PENDING_PAYMENT_EXPIRED, "Panier indisponible", "délai")]
        [InlineData(Failure.TEMPORARY_COMMAND_NOT_FOUND, "Panier indisponible", "plus disponible")]
        public void EachFailureHasItsMessage(Failure failure, string title, string text)
        {
            var message = PaiementMobileService.GetMessageFailure(failure);
            Assert.Equal(title, message.Title);
            // The title is matched exactly but the text only by a fragment, so its wording around
            // that fragment can change.
            Assert.Contains(text, message.Message);
        }
    }
}
