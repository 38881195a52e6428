using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using VelraDor.Model;
using VelraDor.PlatformSpecific;
using VelraDor.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VelraDor.EntryPoint
{
    /// <summary>
    /// The wallet of one user on this device, kept with the payment platform of the given
    /// environment. The user's PIN reaches it as bytes of a shuffled keypad's mapping and leaves
    /// it only as an enciphered PIN block; the device proves itself with its own PIN block
    /// and the signature of each request. The device PIN (enciphered by the key store's PIN key)
    /// stays in the device's secure storage, so a paired wallet stays paired across starts.
    /// </summary>
    public class VelraDorSdk
    {
        private static readonly TimeSpan BasketPollDelay = TimeSpan.FromSeconds(2);
        private const string DevicePinKey = "VelraDorDevicePin";

        private readonly PlatformClient _platform;
        private List<byte> _keyboardMapping;
        private string _refreshToken;
        private string _cardNumber;
        private byte[] _devicePin;
        private string _barcode;
        private BasketInformation _basket;
        private string _paymentRef;

        public WalletState WalletState { get; private set; }
        public bool WalletBlocked { get; private set; }

        public VelraDorSdk(BuildEnvironment environment)
        {
            _platform = new PlatformClient(PlatformUrl(environment));
        }

        /// <summary>The app's mock and local configurations reach the platform stand-in on this machine.</summary>
        internal static string PlatformUrl(BuildEnvironment environment)
        {
            switch (environment)
            {
                case BuildEnvironment.DEV: return "https://dev.payment.example/api/";
                case BuildEnvironment.RCT: return "https://recette.payment.example/api/";
                case BuildEnvironment.PRD: return "https://payment.example/api/";
                default: return "http://localhost:5000/VelraDor/api/";
            }
        }

        /// <summary>The token the app's server gave when the fidelity card's code was checked.</summary>
        public void SetRefreshToken(string refreshToken)
        {
            _refreshToken = refreshToken;
        }

        /// <summary>
        /// Ten distinct random bytes: the keypad sends mapping[d] for the digit d. Only the last
        /// mapping handed out reads a PIN back.
        /// </summary>
        public List<byte> GetKeyboardMapping()
        {
            var bytes = Enumerable.Range(0, 256).Select(b => (byte)b).ToArray();
            RandomNumberGenerator.Shuffle<byte>(bytes);
            _keyboardMapping = bytes.Take(10).ToList();
            return new List<byte>(_keyboardMapping);
        }

        /// <summary>The digits of a PIN typed on the keypad, or null when the PIN or its mapping is not valid.</summary>
        internal string ReadPin(List<byte> pin, List<byte> mapping)
        {
            if (_keyboardMapping == null || mapping == null || pin?.Count != AppConstant.PIN_SIZE || !mapping.SequenceEqual(_keyboardMapping))
                return null;
            var digits = pin.Select(b => mapping.IndexOf(b)).ToList();
            return digits.Contains(-1) ? null : string.Concat(digits);
        }

        public async Task<SdkResponse> GetWalletState(string cardNumber)
        {
            _cardNumber = cardNumber ?? _cardNumber;
            _devicePin ??= await SecureStorage.GetAsync(DevicePinKey) is string saved ? Convert.FromBase64String(saved) : null;
            var response = await _platform.Send(HttpMethod.Post, "wallet/state", new { CardNumber = _cardNumber });
            return Apply(response, response.IsSuccess() ? response.Get<WalletStatus>() : null);
        }

        /// <summary>Enrols the user: gender 1 Mme, 2 Mlle, 3 M.</summary>
        public async Task<SdkResponse> SetUserInfo(string cardNumber, int gender, string firstName, string lastName, string email, string phone, DateTime birthDate)
        {
            var response = await _platform.Send(HttpMethod.Post, "user", new
            {
                RefreshToken = _refreshToken,
                CardNumber = cardNumber,
                Gender = gender,
                FirstName = firstName,
                LastName = lastName,
                Email = email,
                Phone = phone,
                BirthDate = birthDate.ToString("yyyy-MM-dd")
            });
            if (response.IsSuccess())
                _cardNumber = cardNumber;
            return Apply(response);
        }

        /// <summary>Creates the user's wallet with a new PIN and pairs it with this device.</summary>
        public Task<SdkResponse> CreateWallet(List<byte> pin, List<byte> mapping) => Enrol("wallet", pin, mapping);

        /// <summary>Pairs the user's existing wallet with this device, the user's PIN proving it.</summary>
        public Task<SdkResponse> PairWallet(List<byte> pin, List<byte> mapping) => Enrol("wallet/pairing", pin, mapping);

        private async Task<SdkResponse> Enrol(string path, List<byte> pin, List<byte> mapping)
        {
            var digits = ReadPin(pin, mapping);
            var platformKey = await _platform.GetPlatformKey();
            if (digits == null || platformKey == null)
                return new SdkResponse(digits == null ? Failure.SystemError : Failure.NetworkError);

            var keys = PlatformClient.DeviceKeys;
            var devicePin = keys.CreateFingerPin();
            var security = DependencyService.Get<ISecurityHelper>();
            var response = await _platform.Send(HttpMethod.Post, path, new
            {
                RefreshToken = _refreshToken,
                CardNumber = _cardNumber,
                PinBlock = SecurityUtils.GetEncryptPinBlock(digits, platformKey),
                DevicePinBlock = keys.GetFingerPinBlock(platformKey, devicePin),
                DeviceKey = Convert.ToBase64String(keys.GetPublicServerKeyAsByteArray()),
                Security = new
                {
                    Rooted = security.IsDeviceRooted(),
                    Emulator = security.IsEmulator(),
                    DebuggerAttached = security.IsDebuggerAttached(),
                    DeveloperMode = security.IsDevelopperModeActivated()
                }
            });
            if (response.IsSuccess())
            {
                _devicePin = devicePin;
                await SecureStorage.SetAsync(DevicePinKey, Convert.ToBase64String(devicePin));
            }
            return Apply(response, response.IsSuccess() ? response.Get<WalletStatus>() : null);
        }

        /// <summary>A wrong old PIN answers BadPin; sending the old PIN twice only checks it.</summary>
        public async Task<SdkResponse> ChangePin(List<byte> oldPin, List<byte> newPin, List<byte> mapping)
        {
            var oldDigits = ReadPin(oldPin, mapping);
            var newDigits = ReadPin(newPin, mapping);
            var platformKey = await _platform.GetPlatformKey();
            if (oldDigits == null || newDigits == null || platformKey == null)
                return new SdkResponse(platformKey == null ? Failure.NetworkError : Failure.SystemError);

            var response = Apply(await _platform.Send(HttpMethod.Post, "wallet/pin", new
            {
                OldPinBlock = SecurityUtils.GetEncryptPinBlock(oldDigits, platformKey),
                NewPinBlock = SecurityUtils.GetEncryptPinBlock(newDigits, platformKey)
            }));
            var failure = response.IsSuccess() ? (Failure?)null : response.GetFailure();
            return failure == Failure.AuthenticationFailureTrial1 || failure == Failure.AuthenticationFailureTrial2 ? new SdkResponse(Failure.BadPin) : response;
        }

        public async Task<SdkResponse> GetPayMethods() => Apply(await _platform.Send(HttpMethod.Get, "paymethods", null));

        public async Task<SdkResponse> DeletePayMethod(string payMethodRef) =>
            Apply(await _platform.Send(HttpMethod.Delete, "paymethods/" + Uri.EscapeDataString(payMethodRef), null));

        public async Task<SdkResponse> SetDefaultPayMethod(string payMethodRef) =>
            Apply(await _platform.Send(HttpMethod.Put, "paymethods/" + Uri.EscapeDataString(payMethodRef) + "/default", null));

        /// <summary>The address of the platform's page where the user enters a card.</summary>
        public async Task<SdkResponse> GetPaymentAddingUrl() => Apply(await _platform.Send(HttpMethod.Post, "paymethods/url", null));

        /// <summary>Adds the card that the page registered under the token it handed back.</summary>
        public async Task<SdkResponse> AddPayMethodToken(string state, string token)
        {
            var response = await _platform.Send(HttpMethod.Post, "paymethods/token", new { State = state, Token = token });
            return Apply(response, response.IsSuccess() ? response.Get<WalletStatus>() : null);
        }

        /// <summary>A new 25-character barcode for the till, asked with the device PIN.</summary>
        public async Task<SdkResponse> GetBarcode()
        {
            var platformKey = await _platform.GetPlatformKey();
            if (_devicePin == null || platformKey == null)
                return new SdkResponse(_devicePin == null ? Failure.SystemError : Failure.NetworkError);

            var response = Apply(await _platform.Send(HttpMethod.Post, "barcode", new
            {
                DevicePinBlock = PlatformClient.DeviceKeys.GetFingerPinBlock(platformKey, _devicePin)
            }));
            if (response.IsSuccess())
            {
                _barcode = response.GetBarcode();
                _basket = null;
            }
            return response;
        }

        /// <summary>
        /// Asks the platform, until cancelled, for the basket a till has attached to the current
        /// barcode. True once one is there (GetBasketInformation gives it); false when cancelled
        /// or when the platform refuses the barcode (a newer one replaced it).
        /// </summary>
        public async Task<bool> PullBasketInformation(CancellationToken cancellationToken)
        {
            var barcode = _barcode;
            try
            {
                while (barcode != null && !cancellationToken.IsCancellationRequested)
                {
                    var response = await _platform.Send(HttpMethod.Get, "basket?barcode=" + Uri.EscapeDataString(barcode), null, cancellationToken);
                    if (response.IsSuccess() && (_basket = response.Get<BasketInformation>()) != null)
                        return true;
                    if (!response.IsSuccess() && Apply(response).GetFailure() != Failure.NetworkError)
                        return false;
                    await Task.Delay(BasketPollDelay, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
            }
            return false;
        }

        public BasketInformation GetBasketInformation() => _basket;

        /// <summary>
        /// Pays the pending basket: amount in cents on the card payMethodRef, restriction in cents
        /// from the store card's balance, the user's PIN authorising it.
        /// </summary>
        public async Task<SdkResponse> Pay(BasketInformation basket, int amount, int restriction, string payMethodRef, List<byte> pin, List<byte> mapping)
        {
            var digits = ReadPin(pin, mapping);
            var platformKey = await _platform.GetPlatformKey();
            if (digits == null || platformKey == null)
                return new SdkResponse(digits == null ? Failure.SystemError : Failure.NetworkError);

            var response = Apply(await _platform.Send(HttpMethod.Post, "payment", new
            {
                Barcode = _barcode,
                BasketAmount = basket.Amount,
                Amount = amount,
                Restriction = restriction,
                PayMethodRef = payMethodRef,
                PinBlock = SecurityUtils.GetEncryptPinBlock(digits, platformKey)
            }));
            if (response.IsSuccess())
                _paymentRef = response.Get("PaymentRef");
            else if (new[] { Failure.PENDING_PAYMENT_EXPIRED, Failure.TEMPORARY_COMMAND_NOT_FOUND, Failure.BASKET_EXPIRED }.Contains(response.GetFailure()))
                _basket = null;
            return response;
        }

        /// <summary>The bank's answer on the payment just made.</summary>
        public async Task<SdkResponse> GetBankingValidation()
        {
            if (_paymentRef == null)
                return new SdkResponse(Failure.TEMPORARY_COMMAND_NOT_FOUND);
            var response = Apply(await _platform.Send(HttpMethod.Post, "payment/validation", new { PaymentRef = _paymentRef }));
            if (response.IsSuccess() || response.GetFailure() != Failure.NetworkError)
            {
                _paymentRef = null;
                _basket = null;
            }
            return response;
        }

        public async Task<SdkResponse> GetTransactionList() => Apply(await _platform.Send(HttpMethod.Get, "transactions", null));

        public async Task<SdkResponse> RemoveWallet()
        {
            var response = Apply(await _platform.Send(HttpMethod.Delete, "wallet", null));
            if (response.IsSuccess())
                Forget();
            return response;
        }

        /// <summary>Forgets the user (logout); the wallet stays with the platform.</summary>
        public void Clear()
        {
            Forget();
            _refreshToken = null;
            _cardNumber = null;
        }

        private void Forget()
        {
            _devicePin = null;
            SecureStorage.Remove(DevicePinKey);
            _barcode = null;
            _basket = null;
            _paymentRef = null;
            WalletState = WalletState.noPwdWalletRequested;
            WalletBlocked = false;
        }

        /// <summary>Takes into the wallet's state what an answer tells of it.</summary>
        private SdkResponse Apply(SdkResponse response, WalletStatus status = null)
        {
            if (status != null)
            {
                WalletBlocked = status.Blocked;
                WalletState = status.ToWalletState(_devicePin != null);
            }
            else if (!response.IsSuccess() && response.GetFailure() == Failure.WalletBlocked)
            {
                WalletBlocked = true;
                if (WalletState == WalletState.Ready || WalletState == WalletState.activationWalletTokenRequested)
                    WalletState = WalletState.isWalletConnected;
            }
            else if (!response.IsSuccess() && response.GetFailure() == Failure.WalletDeleted)
            {
                Forget();
            }
            return response;
        }
    }
}
