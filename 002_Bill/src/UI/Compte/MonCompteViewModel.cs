/*
 * Drives the account screen: it shows the current account, the loyalty card number split into
 * display groups, a balance-and-points label and up to five vouchers, and exposes commands that
 * open the settings, tickets, vouchers, wallet, passbook and other screens. The Compte setter is
 * the hub, since assigning an account recomputes the card groups, the label, the registration flag
 * and the Pass Jeunes flags. Data comes from the cache in the constructor, then through LoadData
 * on refresh, on appearing once loaded, and on account-updated messages. Message handlers are
 * registered on construction and on appearing and removed on disappearing, with a flag that
 * prevents double registration.
 */
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Tools.Framework;
using Bill.Tools.Messages;
using ZXing.Net.Mobile.Forms;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json.Linq;
using Bill.Services;
using Bill.Services.Http;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.Models.Services;
using Bill.Data;
using Bill.Models.PaiementMobile;
using Bill.Services.Abstract;
using Bill.Services.PaiementMobile;
using Bill.UI.PaiementMobile;
using Xamarin.Essentials;
using Bill.Core;
using Bill.Models.BonAchat;
using Bill.Extensions;
using Bill.UI.Compte.BonAchat;
using Bill.Services.Statistics;
using Bill.UI.Compte.Budget;
using Bill.UI.Divers;
using Bill.UI.PCE;
using Bill.UI.Settings;
using Bill.UI.Tickets;
using Bill.UI.Compte.PassJeunes;

namespace Bill.UI.Compte
{
	public class MonCompteViewModel : ViewModelExtended
	{
		/// <summary>
		/// Every command property builds a new Command instance each time it is read, so bindings
		/// get a fresh object per read and there is no shared command state.
		/// </summary>
		public Command ShowSettingsCommand
		{
			get { return new Command(ShowSettings); }
        }

        public Command ModifyPersonalDataCommand
        {
            get { return new Command(ModifyPersonalData); }
        }

		public Command GoToTicketsCommand
		{
			get { return new Command(GoToTickets); }
        }

		public Command RefreshCommand
		{
			get { return new CommandAsync(Refresh); }
		}

		public Command AskForPassbookCommand
		{
			get { return new CommandAsync(AskForPassbook); }
		}

		public Command GoToBudgetDashboardCommand
		{
			get { return new Command(GoToBudgetDashboard); }
		}

		public Command GoToAllCouponsVoucherCommand
		{
			get { return new Command(GoToAllCouponsVoucher); }
		}

        public Command GoToAdvantagesHistoryCommand
        {
            get { return new Command(GoToAdvantagesHistory); }
        }

		public Command TutoAdvantagesCommand
		{
			get { return new Command(GoToTutoAdvantages); }
		}

		public Command TutoTELBonusCommand
		{
			get { return new Command(GoToTutoTELBonus); }
		}

		public Command GoToCommunicationCommand
		{
			get { return new Command(GoToCommunication); }
		}

		public Command GoToWalletCmd => new Command(() => GotToWallet());

        public Command<Voucher> GoToCouponsVoucherDetailsCommand
        {
            get { return new Command<Voucher>(GoToCouponsVoucherDetails); }
        }

        /// <summary>
        /// Command pour se connecter au service de saisie des documents conminativs (Pass Jeunes)
        /// </summary>
        public Command GoToPassJeunesEnrollementCommand
        {
            get { return new CommandAsync(GoToPassJeunesEnrollementAsync); }
        }

        /// <summary>
        /// Command pour accéder au PassJeunes et voir l'édition 
        /// </summary>
        public Command GoToPassJeunesCommand
        {
            get { return new Command(GoToPassJeunes); }
        }

		/// <summary>
		/// Derived from CouponsVoucherList: false for both null and empty. The list setter raises
		/// its change notification, because this property has no backing field of its own.
		/// </summary>
		public bool ShowVoucherList { get => CouponsVoucherList != null && CouponsVoucherList.Count > 0; }

		private bool _isPasskitCompatibleDevice;
		public bool IsPasskitCompatibleDevice
		{
			get
			{
				return _isPasskitCompatibleDevice;
			}
			set
			{
				Set(() => IsPasskitCompatibleDevice, ref _isPasskitCompatibleDevice, value);
			}
		}

		private bool _paiementMobileLoading;
		public bool PaiementMobileLoading
		{
			get
			{
				return _paiementMobileLoading;
			}
			set
			{
				Set(() => PaiementMobileLoading, ref _paiementMobileLoading, value);
			}
		}

		private bool _VoucherIsReady;
		public bool VoucherIsReady
		{
			get
			{
				return _VoucherIsReady;
			}
			set
			{
				Set(() => VoucherIsReady, ref _VoucherIsReady, value);
			}
		}

		private ObservableCollection<Voucher> _CouponsVoucherList = null;
		public ObservableCollection<Voucher> CouponsVoucherList
		{
			get
			{
				return _CouponsVoucherList;
			}
			set
			{
                Set(() => CouponsVoucherList, ref _CouponsVoucherList, value);
                RaisePropertyChanged(nameof(ShowVoucherList));
			}
		}

        private string _cardNumberPart1;
        public string CardNumberPart1
        {
            get
            {
                return _cardNumberPart1;
            }
            set
            {
                Set(() => CardNumberPart1, ref _cardNumberPart1, value);
            }
        }

        private string _cardNumberPart2;
        public string CardNumberPart2
        {
            get
            {
                return _cardNumberPart2;
            }
            set
            {
                Set(() => CardNumberPart2, ref _cardNumberPart2, value);
            }
        }

        public bool IsNotMC18 => !App.AppContext.IsMc18;

        private string _cardNumberPart3;
        public string CardNumberPart3
        {
            get
            {
                return _cardNumberPart3;
            }
            set
            {
                Set(() => CardNumberPart3, ref _cardNumberPart3, value);
            }
        }

        /// <summary>
        /// Holds the bytes of the last pass requested by AskForPassbook. It stays null when the
        /// request returned nothing.
        /// </summary>
        private byte[] _passbook;

        private FormattedString _formatedLabelAndPoints;
		public FormattedString FormatedLabelAndPoints
		{
			get
			{
				return _formatedLabelAndPoints;
			}
			set
			{
				Set(() => FormatedLabelAndPoints, ref _formatedLabelAndPoints, value);
			}
		}
        
        public const string PassJeuneKey = "PassJeune";

        public const string PCEStep2Key = "PCEStep2";

        public const string PCEStepFinalKey = "PCEStepFinal";

        private AccountPersonalData _compte;
        public AccountPersonalData Compte
        {
            get
            {
                return _compte;
            }
            set
            {
                // Set returns true only when the value actually changes, so assigning the same
                // account again skips the card and label rebuild. The lines after this block still
                // run on every assignment.
                if (Set(() => Compte, ref _compte, value) && _compte != null)
                {
                    IsLoaded = true;
                    IsRegistrationNeeded = false;
					if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
					{
						FormatedLabelAndPoints = GetFidelityCardAmountAndPointLabel(this.Compte);
					}

                    // Throws ArgumentOutOfRangeException when a non-empty card number is shorter
                    // than 13 characters.
                    BuildCardNumbers();
                }

				// Dans le cas où une carte se supprime tout court
				IsRegistrationNeeded = _compte == null;

                // When the feature is off or no account is present, both Pass Jeunes flags keep
                // their previous values instead of being reset. Both flags also need the upload
                // service to be activated, and they differ only in the status they require:
                // Eligible or Enrolled.
                if (Features.IsFeatureActive(Features.Feature.PassJeunes) && !IsRegistrationNeeded)
                { 
                    PassJeunesEnrollementAvailable = ServiceDescriptor.PASS_JEUNES_UPLOAD_DOCUMENT.IsActivated() && Compte.CurrentPassJeunesStatus == AccountPersonalData.PassJeunesStatus.Eligible;
                    PassJeunesAvailable = ServiceDescriptor.PASS_JEUNES_UPLOAD_DOCUMENT.IsActivated() && Compte.CurrentPassJeunesStatus == AccountPersonalData.PassJeunesStatus.Enrolled;
                }
            }
        }

        /// <summary>
        /// Splits the loyalty card number into one leading digit and two space-separated groups of
        /// six digits. Example: "1234567890123" gives "1", "2 3 4 5 6 7" and "8 9 0 1 2 3", because
        /// Aggregate appends each digit plus a space and Trim drops the last space. An empty card
        /// number shows an error popup instead.
        /// </summary>
        private void BuildCardNumbers()
        {
            var cardNumber = App.AppContext.FidelityCardNumber;
            if (!string.IsNullOrEmpty(cardNumber))
            {
                CardNumberPart1 = cardNumber.Substring(0, 1);
                CardNumberPart2 = cardNumber.Substring(1, 6).ToCharArray().Aggregate("", (c, i) => c + i + " ").Trim();
                CardNumberPart3 = cardNumber.Substring(7, 6).ToCharArray().Aggregate("", (c, i) => c + i + " ").Trim();
                return;
            }

            MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Compte_ErreurCarte_Description);
        }

        private bool _isRegistrationNeeded;
        public bool IsRegistrationNeeded
        {
            get
            {
                return _isRegistrationNeeded;
            }
            set
            {
                Set(() => IsRegistrationNeeded, ref _isRegistrationNeeded, value);
            }
        }

        public bool HasTicketsAndInvoices => ServiceDescriptor.GET_TICKETS.IsActivated();

        /// <summary>
        /// Wallet access needs the activated service plus a minimum OS: iOS 11 or later, iOS 10.3
        /// with build 3 or higher, or Android 6 or later. Example: iOS 10.3.3 passes, while 10.3.2
        /// and 10.2 fail.
        /// </summary>
        public bool HasAccesToWallet => ServiceDescriptor.WALLET_SERVICE.IsActivated() &&
                                        ((Device.RuntimePlatform == Device.iOS && (DeviceInfo.Version.Major >= 11 || 
                                        (DeviceInfo.Version.Major == 10 && DeviceInfo.Version.Minor == 3 && DeviceInfo.Version.Build >= 3))) || 
                                         (Device.RuntimePlatform == Device.Android && DeviceInfo.Version.Major >= 6));

        public bool CanGoBack => NavigationService.CanGoBack;
        
        public MonCompteViewModel()
            : base(StatisticsInfo.Modules.Account, NorlavexService.TrackView.MonCompte)
        {
            // Passkit counts only on iOS, and only when the platform service reports it as
            // available.
            IsPasskitCompatibleDevice = Device.RuntimePlatform == Device.iOS &&
                                        DependencyService.Get<IPassKitService>().IsPasskitAvailable();

			// Going through the property, even with null, raises ShowVoucherList so the view
			// starts with the voucher section hidden.
			CouponsVoucherList = null;
            this.Compte = App.AppContext.CurrentAccount;

			var cacheService = DependencyService.Get<CRCCacheService>();
			// The cached voucher list is read asynchronously on the main thread after construction
			// returns. Until it arrives VoucherIsReady is false, and it stays false when the cache
			// holds no vouchers.
			Device.BeginInvokeOnMainThread(async () =>
			{
                VoucherIsReady = false;
				oldVoucher = await cacheService.Get<VoucherInfo>(ServiceDescriptor.LISTE_VOUCHER, ViewModelCancellationToken, true);
				if (oldVoucher != null && oldVoucher.Vouchers != null)
					BuildVoucherCouponsPart(oldVoucher.Vouchers);
			});

			RegisterEvents();
		}

        private bool _eventsRegistered = false;
        /// <summary>
        /// Guarded by _eventsRegistered because the constructor and OnAppearing both call it.
        /// OnDisappearing clears the flag so the next appearance registers again.
        /// </summary>
        private void RegisterEvents()
        {
			if (_eventsRegistered)
				return;

            // The string "ConnectivityChanged" is passed as the recipient here, not this, so
            // Unregister(this) does not remove this handler. OnDisappearing therefore unregisters
            // it separately with the same string. The label is rebuilt so it can switch between
            // its online and offline text.
            Messenger.Default.Register<string>("ConnectivityChanged", (obj) =>
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    UpdateFidelityCardAmountAndNumber();
                });
            });

            Messenger.Default.Register<Bill.Tools.Messages.Msg.CurrentAccountUpdatedMsg>(this, (action) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Assigning the account runs the setter logic first. The reload then fetches
                    // fresh vouchers and account data without being awaited.
                    Compte = App.AppContext.CurrentAccount;
                    LoadData().FireAndForget();
                });
            });

            Messenger.Default.Register<Bill.Tools.Messages.Msg.FidelityCardDeletedMsg>(this, (action) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Compte = App.AppContext.CurrentAccount;
                    // Clearing IsLoaded stops OnAppearingAsync from reloading data for an account
                    // whose card was deleted.
                    IsLoaded = false;
                });
            });


			_eventsRegistered = true;
        }

		private async Task Refresh()
		{
			IsRefreshing = true;

			await LoadData();

			IsRefreshing = false;
		}

        public override void OnAppearing()
        {
            base.OnAppearing();
            RegisterEvents();
        }

        /// <summary>
        /// Reloads only after an account has been assigned at least once, because the Compte setter
        /// is what sets IsLoaded.
        /// </summary>
        public override Task OnAppearingAsync()
        {
            if (!IsLoaded)
                return Task.CompletedTask;

            return LoadData();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            Messenger.Default.Unregister(this);
			Messenger.Default.Unregister<string>("ConnectivityChanged");

			_eventsRegistered = false;
		}

		/// <summary>
		/// Vouchers are fetched before the account. VoucherIsReady stays false when the fetch
		/// returns no list, since only BuildVoucherCouponsPart sets it back to true. The account
		/// result goes through the Compte setter, so every dependent display property is refreshed.
		/// </summary>
		private async Task LoadData()
		{
			var cacheService = DependencyService.Get<CRCCacheService>();

            VoucherIsReady = false;

			var voucher = await cacheService.FetchAsync<VoucherInfo>(ServiceDescriptor.LISTE_VOUCHER, ViewModelCancellationToken, false, false);
			if (voucher != null && voucher.Vouchers != null) {
				BuildVoucherCouponsPart(voucher.Vouchers);
			}

			this.Compte = await GetAndUpdateAccountAsync();
		}

        /// <summary>
        /// The shared current account is replaced only when the fetch returns one and the view
        /// model's token is not cancelled. The method always returns App.AppContext.CurrentAccount,
        /// so a failed or cancelled fetch falls back to the account already held.
        /// </summary>
        public async Task<AccountPersonalData> GetAndUpdateAccountAsync()
        {
            var account = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken, true);

            if (account != null)
            {
                if (!ViewModelCancellationToken.IsCancellationRequested)
                {
                    App.AppContext.CurrentAccount = account;
                }
            }

            return App.AppContext.CurrentAccount;
        }


        /// <summary>
        /// IsLoading is switched on the UI thread around the whole operation. When the pass is not
        /// yet in the wallet, its bytes are posted for and shown in the passkit view; a null
        /// response is only logged. When the pass is already present, an information message is
        /// shown instead.
        /// </summary>
        private async Task AskForPassbook()
		{
			ThreadHelper.InvokeOnUIThread(() =>
			{
				IsLoading = true;
			});

			var passkitService = DependencyService.Get<IPassKitService>();

			if (!passkitService.IsAlreadyAdded())
			{
				var httpService = DependencyService.Get<HttpService>();
				_passbook = await httpService.PostBytes(ServiceDescriptor.PASSBOOK_APPLE, new GenericPayload());
				if (_passbook != null)
				{
					passkitService.ShowPasskitView(_passbook);
				}
				else
				{
					var log = DependencyService.Get<Services.Abstract.ILoggingRelease>();
					log.Log("Passbook generation error !!!");
				}
			}
			else
			{
				MessageHelper.DisplayInformation(TextResources.Compte_WalletApple_Titre, TextResources.Compte_WalletApple_Description);
			}

			ThreadHelper.InvokeOnUIThread(() =>
			{
				IsLoading = false;
			});
		}

		/// <summary>
		/// WalletExist returns a nullable result: null leaves the screen without navigating, true
		/// opens the mobile payment home and false starts wallet creation. Any exception also ends
		/// the call with no navigation, and finally always clears PaiementMobileLoading.
		/// </summary>
		private async Task GotToWallet()
		{
			try
			{
				PaiementMobileLoading = true;
                var walletExist = await DependencyService.Get<PaiementMobileService>().WalletExist();
				if (!walletExist.HasValue)
					return;
				if (walletExist.Value)
					this.NavigationService.PushModal(new HomePaiementMobileViewModel(), createNavigationPage: true);
				else
					this.NavigationService.PushModal(new PaiementMobile.CreateWallet.FillFidPasswordViewModel(), createNavigationPage: true);
			}
			catch (Exception)
			{ 
            }
			finally
			{
				PaiementMobileLoading = false;
			}
		}

		/// <summary>
		/// Fait des calculs et construit le model pour afficher les coupons/vouchers
		/// </summary>
		private void BuildVoucherCouponsPart(List<Voucher> validOrderedCoupons)
		{
            // While registration is needed the displayed list is left unchanged, but
            // VoucherIsReady is still set to true below.
            if (!IsRegistrationNeeded)
            {
                // Up to five accessible vouchers are preferred; only when there are none does the
                // list fall back to up to five used or expired ones. Example: zero accessible and
                // seven expired gives the first five expired vouchers.
                var couponsList = validOrderedCoupons.Where(c => c.VoucherIsAccessible).Take(5).ToList();
                if (couponsList.Count == 0)
                    couponsList = validOrderedCoupons.Where(c => c.VoucherIsUsedOrIsExpired).Take(5).ToList();

                if (couponsList.Count == 0)
                {
                    CouponsVoucherList = null;
                }
                else
                {
                    if (couponsList.Any())
                    {
                        // The first and last items are flagged for edge styling in the view. With
                        // a single voucher, both flags land on the same item.
                        couponsList.First().IsFirstItem = true;
                        couponsList.Last().IsLastItem = true;
                    }

                    // The collection is replaced only when IsEqualWith reports a difference, which
                    // avoids a needless rebind and change notification for an identical list.
                    if (CouponsVoucherList == null || !CouponsVoucherList.ToList().IsEqualWith(couponsList))
                        CouponsVoucherList = new ObservableCollection<Voucher>(couponsList);

                }
            }

		    VoucherIsReady = true;
		}

        private void ShowSettings()
        {
            NavigationService.PushViewFromTabControl<SettingsViewModel>();
        }

        private void ModifyPersonalData()
        {
            NavigationService.PushModal<ModifyPersonalDataViewModel>();
        }

		internal static string GetFidelityCardAmountLabel(AccountPersonalData account)
		{
			if (account != null)
			{
				// Xamarin.Essentials orders NetworkAccess as Unknown, None, Local,
				// ConstrainedInternet and Internet, so every state except full Internet selects
				// the offline label.
				return Connectivity.NetworkAccess <= NetworkAccess.ConstrainedInternet
					? account.FidelityCardAmountOfflineLabel
					: account.FidelityCardAmountLabel;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Builds one span for the amount label and then one span per point entry, each starting on
		/// a new line with a "+ " prefix. Example: points "10" and "5" give the amount, then a line
		/// "+ 10" and a line "+ 5". With no card number, an empty string is returned and converted
		/// implicitly to an empty FormattedString.
		/// </summary>
		private FormattedString GetFidelityCardAmountAndPointLabel(AccountPersonalData account)
		{
			FormattedString formattedString = new FormattedString();
			if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
			{
                formattedString.Spans.Add(new Span { Text = GetFidelityCardAmountLabel(account) });
                if (account.DisplayFidelityCardPoints)
                {
                    foreach (var point in account.FidelityCardPoints)
                    {
                        formattedString.Spans.Add(new Span { Text = System.Environment.NewLine + "+ " + point });
                    }
                }

                return formattedString;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Called after connectivity changes so that GetFidelityCardAmountLabel can choose between
		/// the online and offline amount text.
		/// </summary>
		private void UpdateFidelityCardAmountAndNumber()
		{
			if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
			{
				FormatedLabelAndPoints = GetFidelityCardAmountAndPointLabel(this.Compte);
			}
		}

		private void GoToTickets()
		{
			NavigationService.PushViewFromTabControl<TicketListViewModel>();
        }

		private void GoToAllCouponsVoucher()
		{
			NavigationService.PushViewFromTabControl<AllCouponsVoucherViewModel>();
        }

		private void GoToAdvantagesHistory()
		{
            NavigationService.PushViewFromTabControl<AdvantagesHistoryViewModel>();
        }
        
        /// <summary>
        /// Only accessible vouchers open their details. The coupon id is passed to the detail view
        /// model under the key "id".
        /// </summary>
        private void GoToCouponsVoucherDetails(Voucher coupon)
        {
            if (coupon.VoucherIsAccessible)
            {
                var vm = new CouponsVoucherViewModel();
                vm.AddParameter("id", coupon.CouponId);
                NavigationService.PushViewFromTabControl(vm);
            }
        }

        private void GoToTutoAdvantages()
		{
			var viewmodel = new TutoHtmlLabelModalViewModel();
			// The enum member name is passed as the "case" parameter, and it selects which
			// tutorial content the modal shows.
			viewmodel.AddParameter("case", TutoHtmlLabelModalViewModel.ShowCase.Avantage.ToString());
			NavigationService.PushModal(viewmodel);
		}

		private void GoToTutoTELBonus()
		{
			var viewmodel = new TutoHtmlLabelModalViewModel();
			viewmodel.AddParameter("case", TutoHtmlLabelModalViewModel.ShowCase.TELBonus.ToString());
			NavigationService.PushModal(viewmodel);
        }
				
		private void GoToBudgetDashboard()
		{
			NavigationService.PushModal<BudgetDashboardViewModel>();
        }

		private void GoToCommunication()
		{
			NavigationService.PushViewFromTabControl<MesPreferencesViewModel>();
        }

        /// <summary>
        /// Liste des actions pour accéder au service de saisie des documents PassJeunes
        /// </summary>
        private Task GoToPassJeunesEnrollementAsync()
        {
            // The navigation service is resolved through DependencyService here instead of using
            // this view model's NavigationService property, and the modal is wrapped in a
            // navigation page.
            return DependencyService.Get<NavigationService>().PushModal<SelectionDocumentViewModel>(createNavigationPage: true);
        }

        private void GoToPassJeunes()
        {
            MessageHelper.DisplayInformation("Todo", "Non implémenté pour le moment");
        }

        /// <summary>
        /// Set only from the Compte setter, and only when the Pass Jeunes feature is active and an
        /// account is present.
        /// </summary>
        public bool PassJeunesEnrollementAvailable
        {
            get
            {
                return _passJeunesEnrollementAvailable;
            }
            set
            {
                Set(() => PassJeunesEnrollementAvailable, ref _passJeunesEnrollementAvailable, value);
            }
        }

        public bool PassJeunesAvailable
        {
            get
            {
                return _passJeunesAvailable;
            }
            set
            {
                Set(() => PassJeunesAvailable, ref _passJeunesAvailable, value);
            }
        }
        /// <summary>
        /// Written only by the constructor's cache read. It keeps the cached voucher info that
        /// seeded the list before the first LoadData.
        /// </summary>
        private Bill.Models.BonAchat.VoucherInfo oldVoucher;
        private bool _passJeunesEnrollementAvailable;
        private bool _passJeunesAvailable;

        /// <summary>
        /// Ouvre l'affcihage de la carte de fidélité en plein écran
        /// </summary>
        private Task GoToFullScreen()
        {
            // The full-screen view receives the card number from the app context at the moment the
            // command runs, not the value shown on this screen.
            var viewmodel = new FullscreenFidelityCardViewModel()
            { 
                FidelityCardNumber = App.AppContext.FidelityCardNumber
            };

            return this.NavigationService.PushModal(viewmodel);
        }

        public CommandAsync GoToFullscreenCommand => new CommandAsync(GoToFullScreen);
    }
}
