using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.PaiementMobile;
using Bill.Services.PaiementMobile;
using Bill.Tools.Framework;
using VelraDor.EntryPoint;
using VelraDor.Model;
using Xamarin.Forms;

[assembly: Dependency(typeof(PaiementMobileService))]
namespace Bill.Services.PaiementMobile
{
    /// <summary>
    /// The app's mobile payment: the user's wallet, kept through the payment SDK with the platform
    /// of the app's configuration. The user's PIN comes from the PIN screen (OnPinRequired, then
    /// OnPinResponse) as the bytes of a shuffled keypad's mapping.
    /// </summary>
    public class PaiementMobileService
    {
        private VelraDorSdk _sdk;
        private BuildEnvironment _environment;
        private bool _walletStateKnown;

        /// <summary>Opens the PIN screen; the screen answers through OnPinResponse.</summary>
        public Action OnPinRequired { get; set; }

        public Action<PaiementMobileAuthenticationResult> OnPinResponse { get; set; }

        public WalletState WalletState => Sdk.WalletState;

        public bool WalletBlocked => Sdk.WalletBlocked;

        /// <summary>The SDK for the platform of the current configuration (chosen at onboarding).</summary>
        private VelraDorSdk Sdk
        {
            get
            {
                var environment = ConfigurationSettings.GetBuildEnvironnementPM();
                if (_sdk == null || environment != _environment)
                {
                    _sdk = new VelraDorSdk(environment);
                    _environment = environment;
                    _walletStateKnown = false;
                }
                return _sdk;
            }
        }

        /// <summary>
        /// Whether the user's wallet is set up on this device (paired with it): true opens the
        /// payment home, false the wallet creation; null when the platform could not tell.
        /// </summary>
        public async Task<bool?> WalletExist(bool force = false)
        {
            if (force || !_walletStateKnown)
            {
                var response = await Sdk.GetWalletState(App.AppContext.FidelityCardNumber);
                if (!Succeeded(response))
                    return null;
                _walletStateKnown = true;
            }
            return WalletState != WalletState.noPwdWalletRequested && WalletState != WalletState.pinWalletRequested;
        }

        public async Task<WalletState> GetWalletStateAsync()
        {
            var response = await Sdk.GetWalletState(App.AppContext.FidelityCardNumber);
            if (!response.IsSuccess())
                throw new PaiementMobileServiceException("GetWalletState: " + response.GetFailure());
            _walletStateKnown = true;
            return WalletState;
        }

        /// <summary>Forgets the user on this device (the card was unlinked); the wallet stays with the platform.</summary>
        public Task ClearAsync()
        {
            Sdk.Clear();
            _walletStateKnown = false;
            return Task.CompletedTask;
        }

        public void SetRefreshToken(string refreshToken) => Sdk.SetRefreshToken(refreshToken);

        public async Task<bool> SetUserInfo(string cardNumber, PaiementMobileServiceExtensions.PaiementMobileGender gender, string firstName, string lastName, string email, string phone, DateTime birthDate) =>
            Succeeded(await Sdk.SetUserInfo(cardNumber, (int)gender, firstName, lastName, email, phone, birthDate));

        public List<byte> GetKeyboardMapping() => Sdk.GetKeyboardMapping();

        public async Task<bool> CreateWallet(List<byte> pin, List<byte> mapping) => Succeeded(await Sdk.CreateWallet(pin, mapping));

        public async Task<bool> PairingWallet(List<byte> pin, List<byte> mapping) => Succeeded(await Sdk.PairWallet(pin, mapping));

        /// <summary>A wrong old PIN answers BadPin; the old PIN given twice only checks it.</summary>
        public async Task<SdkResponse> ChangePinCode(List<byte> oldPin, List<byte> newPin, List<byte> mapping)
        {
            var response = await Sdk.ChangePin(oldPin, newPin, mapping);
            Succeeded(response);
            return response;
        }

        public async Task<List<PaymentMethod>> GetPaymentMethodsAsync()
        {
            var response = await Sdk.GetPayMethods();
            return Succeeded(response) ? response.GetPayMethods().Select(method => new PaymentMethod(method)).ToList() : new List<PaymentMethod>();
        }

        public async Task<bool> DeletePaymentMethod(string payMethodRef) => Succeeded(await Sdk.DeletePayMethod(payMethodRef));

        public async Task ChangeMyFavoritePaymentMethod(PaymentMethod paymentMethod) => Succeeded(await Sdk.SetDefaultPayMethod(paymentMethod.PayMethodRef));

        /// <summary>The platform's page where a card is typed; null when it cannot be had.</summary>
        public async Task<string> GetPaymentAddingUrl()
        {
            var response = await Sdk.GetPaymentAddingUrl();
            return Succeeded(response) ? response.GetPaymentAddingUrl() : null;
        }

        /// <summary>Adds the card that the page ended on (its state and token).</summary>
        public async Task AddPaymentMethodToken(AddPaymentMethodResult result)
        {
            var response = await Sdk.AddPayMethodToken(result.State, result.Token);
            if (!Succeeded(response))
                throw new PaiementMobileServiceException("AddPaymentMethodToken: " + response.GetFailure());
        }

        /// <summary>The barcode the till scans, or "" when none could be had.</summary>
        public async Task<string> GetBarcode()
        {
            var response = await Sdk.GetBarcode();
            return response.IsSuccess() ? response.GetBarcode() ?? "" : "";
        }

        public Task<bool> PullBasketInformation(CancellationToken cancellationToken) => Sdk.PullBasketInformation(cancellationToken);

        public BasketInformation GetBasketInformation() => Sdk.GetBasketInformation();

        /// <summary>
        /// Pays the pending basket once the user's PIN, asked on the PIN screen, authorises it. A wrong
        /// PIN (or a failure the screen stays open for) waits for the PIN typed again.
        /// </summary>
        public Task<SdkResponse> ValidPayment(BasketInformation basket, int amount, int restriction, string payRef)
        {
            var answer = new TaskCompletionSource<SdkResponse>();
            OnPinResponse = async pin =>
            {
                var response = await Sdk.Pay(basket, amount, restriction, payRef, pin.EncodedPin, pin.Mapping);
                if (response.IsSuccess())
                {
                    pin.ActionOnSuccess?.Invoke();
                    answer.TrySetResult(response);
                    return;
                }
                var failure = response.GetFailure();
                pin.ActionOnError?.Invoke(failure);
                if (failure == Failure.AuthenticationFailureTrial1 || failure == Failure.AuthenticationFailureTrial2 || failure == Failure.SystemError || failure == Failure.NetworkError)
                    Succeeded(response);
                else
                    answer.TrySetResult(response);
            };
            OnPinRequired?.Invoke();
            return answer.Task;
        }

        public Task<SdkResponse> GetBankingValidation() => Sdk.GetBankingValidation();

        public Task<SdkResponse> GetTransactionList() => Sdk.GetTransactionList();

        public async Task<bool> RemoveWallet() => Succeeded(await Sdk.RemoveWallet());

        /// <summary>True on success; otherwise the failure's message is shown.</summary>
        private static bool Succeeded(SdkResponse response)
        {
            if (response.IsSuccess())
                return true;
            var message = GetMessageFailure(response.GetFailure());
            MessageHelper.DisplayError(message.Title, message.Message);
            return false;
        }

        public class MessageFailure
        {
            public string Title { get; set; }
            public string Message { get; set; }
        }

        public static MessageFailure GetMessageFailure(Failure failure)
        {
            var (title, message) = failure switch
            {
                Failure.BadPin => (TextResources.PaiementMobile_Erreur_CodeTitre, TextResources.PaiementMobile_Erreur_Code),
                Failure.AuthenticationFailureTrial1 => (TextResources.PaiementMobile_Erreur_CodeTitre, TextResources.PaiementMobile_Erreur_CodeEssai1),
                Failure.AuthenticationFailureTrial2 => (TextResources.PaiementMobile_Erreur_CodeTitre, TextResources.PaiementMobile_Erreur_CodeEssai2),
                Failure.WalletBlocked => (TextResources.PaiementMobile_Erreur_CompteBloqueTitre, TextResources.PaiementMobile_Erreur_CompteBloque),
                Failure.WalletDeleted => (TextResources.PaiementMobile_Erreur_CompteSupprimeTitre, TextResources.PaiementMobile_Erreur_CompteSupprime),
                Failure.NetworkError => (TextResources.Commun_PopUp_Oups, TextResources.Commun_Bandeau_PasInternet),
                Failure.REJECTED_BY_THE_BANK => (TextResources.PaiementMobile_Erreur_PaiementRefuseTitre, TextResources.PaiementMobile_Erreur_BanqueRefus),
                Failure.BANK_IS_UNREACHABLE => (TextResources.PaiementMobile_Erreur_PaiementRefuseTitre, TextResources.PaiementMobile_Erreur_BanqueInjoignable),
                Failure.PENDING_PAYMENT_EXPIRED or Failure.BASKET_EXPIRED => (TextResources.PaiementMobile_Erreur_PanierTitre, TextResources.PaiementMobile_Erreur_PanierExpire),
                Failure.TEMPORARY_COMMAND_NOT_FOUND => (TextResources.PaiementMobile_Erreur_PanierTitre, TextResources.PaiementMobile_Erreur_PanierIntrouvable),
                _ => (TextResources.Commun_PopUp_Oups, TextResources.PaiementMobile_Erreur_Technique),
            };
            return new MessageFailure { Title = title, Message = message };
        }
    }

    public class PaiementMobileServiceException : Exception
    {
        public PaiementMobileServiceException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public static class PaiementMobileServiceExtensions
    {
        /// <summary>The civility codes of the account (AccountPersonalDataReferentials.Genders).</summary>
        public enum PaiementMobileGender
        {
            Mme = 1,
            Mlle = 2,
            M = 3
        }
    }
}
