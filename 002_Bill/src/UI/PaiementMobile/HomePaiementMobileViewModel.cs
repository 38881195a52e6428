/*
 * Shows the wallet's payment barcode, keeps it up to date, and navigates to the other mobile
 * payment screens. Load fetches the barcode from the service on a background task and checks its
 * length before storing it in Barcode. Each new non-blank Barcode starts basket polling, which
 * opens the pending-payment modal when the service reports a basket. OnAppearingAsync loads once
 * and then starts a repeating timer that reloads until ViewModelCancellationToken is cancelled.
 */
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Services.PaiementMobile;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.PaiementMobile.History;
using Bill.UI.PaiementMobile.MethodesPaiement;
using Bill.UI.PaiementMobile.PendingPayment;
using Bill.UI.PaiementMobile.Settings;
using VelraDor.Model;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile
{
    public class HomePaiementMobileViewModel : PaymentViewModelBase
    {
        private const int BarcodeLength = 25;

        private string _barcode;
        public string Barcode
        {
            get { return _barcode; }
            set
            {
                // MvvmLight's Set returns true only when the value actually changed, so reloading
                // an identical barcode does not start a second poll; a blank value is stored but
                // starts nothing.
                if (Set(() => Barcode, ref _barcode, value) && !string.IsNullOrWhiteSpace(value))
                {
                    // A new cancellation token is created before each poll starts, and the poll
                    // runs with ViewModelCancellationToken as it stands after this call.
                    CreateNewCancellationToken();
                    ListeningBasket().FireAndForget();
                }
            }
        }

        private bool _isReady;
        public bool IsReady
        {
            get { return _isReady; }
            set { Set(() => IsReady, ref _isReady, value); }
        }

        private bool _gotBarcode;
        public bool GotBarcode
        {
            get { return _gotBarcode; }
            set { Set(() => GotBarcode, ref _gotBarcode, value); }
        }

        private bool _gotError;
        public bool GotError
        {
            get { return _gotError; }
            set { Set(() => GotError, ref _gotError, value); }
        }

        public HomePaiementMobileViewModel()
        {
            // Sets IsReady from the wallet state at construction, so bindings have a value before
            // the first Load.
            IsReady = _paiementMobileService.WalletState == WalletState.Ready;
        }

        /// <summary>
        /// Each getter builds a new command instance on every read.
        /// </summary>
        public CommandAsync GoToParametersCommand => new CommandAsync(GoToParameters);
        public CommandAsync GoToPaymentCardListCommand => new CommandAsync(GoToPaymentCardList);
        public CommandAsync GoToContactCommand => new CommandAsync(GoToContact);
        public CommandAsync GoToFAQCommand => new CommandAsync(GoToFAQ);
        public CommandAsync GoToPaymentHistoryCommand => new CommandAsync(GoToPaymentHistory);
        public CommandAsync RefreshCmd => new CommandAsync(Refresh);
        public Command CloseCommand => new Command(Close);

        public override void OnAppearing()
        {
            base.OnAppearing();

            // If the wallet is blocked, the modal closes as soon as the page appears.
            if (_paiementMobileService.WalletBlocked)
            {
                NavigationService.PopModal();
            }
        }

        public override async Task OnAppearingAsync()
        {
            await Load();
            InitializeTimer();
        }

        private async Task ListeningBasket()
        {
            // PullBasketInformation is awaited with the view model token, and the pending-payment
            // modal is pushed in its own navigation page only when it returns true.
            if (await _paiementMobileService.PullBasketInformation(ViewModelCancellationToken))
            {
                await NavigationService.PushModal<HomePendingPaymentViewModel>(createNavigationPage: true);
            }
        }

        private Task Load()
        {
            // The work runs through Task.Run, so IsLoading is set through the UI thread while the
            // barcode flags are set from the background task; when the wallet is not ready, only
            // IsReady changes.
            return Task.Run(async () =>
            {
                IsReady = _paiementMobileService.WalletState == WalletState.Ready;
                if (IsReady)
                {
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        IsLoading = true;
                    });

                    var tempBarcode = await _paiementMobileService.GetBarcode();
                    // For example, a 25-character barcode sets GotBarcode and replaces Barcode. A
                    // 24-character barcode sets GotError and leaves the previous Barcode in place.
                    if (tempBarcode.Length == BarcodeLength)
                    {
                        GotBarcode = true;
                        GotError = false;
                        Barcode = tempBarcode;
                    }
                    else
                    {
                        GotError = true;
                        GotBarcode = false;
                    }

                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        IsLoading = false;
                    });
                }
            });
        }

        private void InitializeTimer()
        {
            // Device.StartTimer repeats while the callback returns true, and its first tick comes
            // after 14 minutes rather than immediately.
            Device.StartTimer(TimeSpan.FromMinutes(14), () =>
            {
                if (ViewModelCancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                // When the device is offline, a tick skips the reload but keeps the timer running.
                if (IsNetworkConnected)
                {
                    // Refresh Wallet status
                    Load().FireAndForget();
                }

                // Returning false here stops the timer once the token is cancelled.
                return !ViewModelCancellationToken.IsCancellationRequested;
            });
        }

        private async Task Refresh()
        {
            // The refresh indicator is set on the main thread, kept for one extra second after
            // Load finishes, and then cleared.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsRefreshing = true;
            });
            await Load();
            await Task.Delay(1000);
            Device.BeginInvokeOnMainThread(() =>
            {
                IsRefreshing = false;
            });
        }

        private async Task GoToParameters()
        {
            await NavigationService.Push(new HomeWalletSettingsViewModel());
        }

        private async Task GoToPaymentCardList()
        {
            await NavigationService.Push(new PaymentCardListViewModel());
        }

        private async Task GoToContact()
        {
            await NavigationService.Push(new SOSPaiementMobileViewModel(), Bill.Services.NavigationService.NavigationOptions.Default);
        }

        private async Task GoToFAQ()
        {
            var viewModel = new CGU.TermsAndCondtionsViewModel();
            // The terms screen receives the FAQ case as the enum member's name under the "case"
            // key.
            viewModel.AddParameter("case", CGU.TermsAndCondtionsViewModel.TermsCase.FAQ_PM.ToString());
            await NavigationService.Push(viewModel);
        }

        private async Task GoToPaymentHistory()
        {
            await NavigationService.Push<HistoryPaiementListViewModel>();
        }

        private void Close()
        {
            NavigationService.PopModal();
        }
    }
}
