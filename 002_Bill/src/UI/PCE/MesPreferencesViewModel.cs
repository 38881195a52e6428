/*
 * Backs the communication preferences page: it loads the account's email, phone number and opt-in
 * flags from cache or server into bindable properties, then saves the edited opt-ins and receipt
 * setting. LoadData fills every property and only then sets _isInit, so the opt-in setters raise
 * PreferencesChanged for later changes but not for the first fill. A CurrentAccountUpdatedMsg
 * reloads the page from cache until OnDisappearing unregisters it. Validation updates the shared
 * CurrentAccount in memory, saves through two posts and then pops the page.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Extensions;
using Bill.Models;
using Bill.Models.Compte;
using Bill.Models.PCE;
using Bill.Models.Services;
using Bill.Models.Tickets;
using Bill.Services;
using Bill.Services.Http;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Xamarin.Essentials;
using Xamarin.Forms;
using ModuleName = Bill.Services.Statistics.StatisticsInfo.Modules;
using Bill.UI.PCE.TrustBadge;
using Bill.ViewModels;

namespace Bill.UI.PCE
{
    public class MesPreferencesViewModel : ViewModelCacheAware
    {
        #region Private members

        /// <summary>
        /// Stays false until the first successful LoadData; while it is false, the opt-in setters
        /// change values without raising PreferencesChanged.
        /// </summary>
        private bool _isInit;
        private string _email;
        private string _phoneNumber;
        private bool _isOptinSmsActive;
        private bool _isSmsAvailable;
        private bool _isOptinMailActive;
        private bool _isMailAvailable;
        private bool _isOptinComActive;
        private bool _isTicketDematActive;
        private bool _isTicketDematAvailable;

        /// <summary>
        /// Last account applied to the properties; a server load equal to it is skipped.
        /// </summary>
        private AccountPersonalData _account;

        #endregion

        #region Public Properties

        /// <summary>
        /// Raised by the four editable preference setters when a value actually changes after
        /// initialisation, whether the change comes from the user or from a later reload.
        /// </summary>
        public event EventHandler PreferencesChanged;
        public string Email { get => _email; set { Set(() => Email, ref _email, value); } }
        public string PhoneNumber { get => _phoneNumber; set { Set(() => PhoneNumber, ref _phoneNumber, value); } }
        public bool IsOptinSmsActive
        {
            get => _isOptinSmsActive;
            set
            {
                if (Set(() => IsOptinSmsActive, ref _isOptinSmsActive, value))
                {
                    if (_isInit)
                    {
                        PreferencesChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }
        public bool IsSmsAvailable { get => _isSmsAvailable; set { Set(() => IsSmsAvailable, ref _isSmsAvailable, value); } }
        public bool IsOptinMailActive
        {
            get => _isOptinMailActive;
            set
            {
                if (Set(() => IsOptinMailActive, ref _isOptinMailActive, value))
                {
                    if (_isInit)
                    {
                        PreferencesChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }
        public bool IsMailAvailable { get => _isMailAvailable; set { Set(() => IsMailAvailable, ref _isMailAvailable, value); } }
        public bool IsOptinComActive
        {
            get => _isOptinComActive;
            set
            {
                if (Set(() => IsOptinComActive, ref _isOptinComActive, value))
                {
                    if (_isInit)
                    {
                        PreferencesChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Est-ce que l'abonnement a la carte est activé
        /// </summary>
        public bool IsTicketDematActive
        {
            get => _isTicketDematActive;
            set
            {
                if (Set(() => IsTicketDematActive, ref _isTicketDematActive, value))
                {
                    if (_isInit)
                    {
                        PreferencesChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Est-ce que l'abonnement a la carte est disponible
        /// </summary>
        public bool IsTicketDematAvailable
        {
            get => _isTicketDematAvailable;
            set
            {
                Set(() => IsTicketDematAvailable, ref _isTicketDematAvailable, value);
            }
        }

        /// <summary>
        /// Each read builds a new Command instance.
        /// </summary>
        public Command GoToTrustBadgeCommand
        {
            get
            {
                return new Command(GoToTrustBadge);
            }
        }

        public CommandAsync ValidPCECommand
        {
            get
            {
                return new CommandAsync(ValidPCEAsync);
            }
        }
        private readonly CRCCacheService _crcCacheService;
        #endregion

        #region Constructors

        /// <summary>
        /// The base class is told to load from cache and then from the server. The cache service is
        /// resolved once here for saving, while LoadData resolves it again on each call.
        /// </summary>
        public MesPreferencesViewModel() : base(LoadingMode.LoadFromCacheThenServer, ModuleName.Account, TrackView.None)
        {
            _crcCacheService = DependencyService.Get<CRCCacheService>();

            // Any update of the current account reloads the page from cache; the registration
            // lasts until OnDisappearing.
            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, (msg) => { LoadDataFromCache(); });
        }

        #endregion

        #region ViewModelCacheAware
        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Removes every Messenger registration of this instance, including the one made in the
            // constructor.
            Messenger.Default.Unregister(this);
        }

        public override Task<bool> LoadDataFromCache()
        {
            return LoadData(false);
        }

        public override Task<bool> LoadDataFromServer()
        {
            return LoadData(true);
        }

        /// <summary>
        /// With forceServerData false it reads the cached entry, and with true it fetches the entry
        /// from the server. It returns false only when no account is obtained. It returns true
        /// without touching any property when the fetched account equals the one already shown, so
        /// an unchanged server reply raises no events.
        /// </summary>
        private async Task<bool> LoadData(bool forceServerData)
        {
            AccountPersonalData account;
            if (!forceServerData)
            {
                account = await DependencyService.Get<CRCCacheService>().Get<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken);
            }
            else
            {
                account = await DependencyService.Get<CRCCacheService>().FetchAsync<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken);
                if (account.IsEqualWith(_account))
                {
                    return true;
                }
            }

            if (account == null)
            {
                return false;
            }

            // Properties are assigned before _isInit is set, so on the first load no setter raises
            // PreferencesChanged; on later loads each changed opt-in does.
            Email = account.Email;
            PhoneNumber = account.PhoneNumberCellular;
            IsOptinComActive = account.OptinCom;
            IsOptinMailActive = account.OptinMail;
            IsOptinSmsActive = account.OptinSms;
            IsTicketDematActive = account.IsTicketDematActivated;
            IsTicketDematAvailable = account.IsTicketDematDispo;

            IsSmsAvailable = account.OptinSmsDispo;
            IsMailAvailable = account.OptinMailDispo;
            _account = account;
            _isInit = true;
            return true;
        }

        #endregion

        private async Task ValidPCEAsync()
        {
            // The page is popped only after the save finishes; if the save throws, the exception
            // propagates and the page stays.
            await SetPCEDataAsync();
            NavigationService.PopViewFromTabControl();
        }

        private async Task SetPCEDataAsync()
        {
            // IsLoading is set through the UI thread helper, both here and in the finally block,
            // so the busy state is cleared even when a post throws.
            ThreadHelper.InvokeOnUIThread(() => IsLoading = true);

            var payload = new SetOptinPayload
            {
                OptinSms = IsOptinSmsActive,
                OptinCom = IsOptinComActive,
                OptinMail = IsOptinMailActive
            };
            // The shared CurrentAccount is updated and the cached account entry is reset before
            // the server is called, so views reading CurrentAccount see the new flags even when
            // the post fails.
            App.AppContext.CurrentAccount.OptinCom = IsOptinComActive;
            App.AppContext.CurrentAccount.OptinMail = IsOptinMailActive;
            App.AppContext.CurrentAccount.OptinSms = IsOptinSmsActive;
            await _crcCacheService.ResetAsync(ServiceDescriptor.MON_COMPTE_INFORMATIONS);
            try
            {
                await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.PCE_SET_OPTIN, payload, displayNoConnectionMessage: true);
                var ticketDematPayload = new TicketUpdatePayload
                {
                    IsTicketDematActivated = IsTicketDematActive
                };
                App.AppContext.CurrentAccount.IsTicketDematActivated = IsTicketDematActive;
                // Receipt preference is saved in its own request after the opt-in post. Offline, the
                // first request shows the no-connection message and throws; IsLoading is still
                // cleared and the page stays.
                await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.UPDATE_TICKET_DEMAT, ticketDematPayload);
            }
            finally
            {
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
            }
        }

        private void GoToTrustBadge()
        {
            // The trust badge page is shown with logon, user info and notification access enabled;
            // the storage permission entry is displayed on every platform except iOS.
            TrustBadgeViewModel trustBadgeViewModel = new TrustBadgeViewModel
            {
                LogonAccessActivated = true,
                UserInfosAccessActivated = true,
                NotificationsAccessActivated = true,
                StoragePermissionDisplayed = Device.RuntimePlatform != Device.iOS
            };

            NavigationService.PushViewFromTabControl(trustBadgeViewModel);
        }
    }
}
