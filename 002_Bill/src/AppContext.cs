/*
 * Holds the shared session state (current store id, token, loyalty card number, account,
 * configuration) and keeps it in step with the plain cache and secure storage. InitializeAsync
 * reads the token and card number, falling back to older cache entries, then reloads the service
 * base URLs, the current store and the account from cache; GetTokenAsync runs it before a sign-in.
 * The Reload methods compare fresh data with what is held and send a Messenger message only on a
 * change, so screens refresh only when something moved. UpdateMagasin and ClearCurrentAccountAsync
 * delete the cached data bound to a store or an account. Load sends the opt-ins that
 * InitializeNorlavex sets, so it relies on initialization having run first.
 */
using Bill.Extensions;
using Bill.Models.Authentication;
using Bill.Models.Compte;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill
{
    public class AppContext
    {
        #region Constants
        internal const string PAIEMENT = "PaiementMobile";
        const string FIDELITY_CARDNUMBER = "FidelityCardNumber";
        /// <summary>
        /// The same key names the secure storage entry and the older plain cache entry that
        /// InitializeAsync falls back to.
        /// </summary>
        internal const string TOKEN_KEY = "Token";
        internal const string ID_MAGASIN_KEY = "IdMagasin";
        /// <summary>
        /// Single-letter opt-in flags sent to NorlavexService; GetNorlavexOptinBooleanValue maps
        /// cached booleans onto them.
        /// </summary>
        const string NorlavexBooleanFalseValue = "N";
        const string NorlavexBooleanTrueValue = "Y";
        #endregion

        #region Fields
        /// <summary>
        /// False until the first ReloadCurrentAccount has run, so the first account load does not
        /// reset statistics while later account changes do.
        /// </summary>
        bool _accountInitialized = false;
        /// <summary>
        /// Last service list applied to ServiceDescriptor base URLs; new lists are compared with it
        /// so URLs are reset and CurrentServiceBaseUrlUpdatedMsg is sent only when the list
        /// changed.
        /// </summary>
        List<ListeServicesItem> _services;
        /// <summary>
        /// Filled by InitializeNorlavex and sent by Load.
        /// </summary>
        string _optinGameBooleanValue;
        string _optinComBooleanValue;
        #endregion

        #region Properties
        public int NumberAddCoupon { get; set; }
        /// <summary>
        /// Set once by the constructor; when true, InitializeAsync skips InitializeNorlavex and
        /// clears the account if the stored card differs from FidelityNumberForMc18.
        /// </summary>
        public bool IsMc18 { get; private set; }
        public string FidelityNumberForMc18 { get; set; }
        public Models.Magasin.Magasin CurrentMagasin { get; set; }
        public string CurrentHoraire { get; set; }
        /// <summary>
        /// Reset to default each time ReloadCurrentMagasin runs.
        /// </summary>
        public DateTime CurrentHoraireComputed { get; set; }
        /// <summary>
        /// Reset to default by UpdateMagasin once the server accepts a store change.
        /// </summary>
        public DateTime DateCarburant { get; set; }
        /// <summary>
        /// Written through SetFidelityCardNumberAsync, which also updates secure storage.
        /// </summary>
        public string FidelityCardNumber { get; private set; }
        public AccountPersonalData CurrentAccount { get; set; }
        public bool IsInitialized { get; private set; }

        bool _isInForeground;
        public bool IsInForeground
        {
            get => _isInForeground;
            set
            {
                // Events fire only on a real change, so setting the same value twice raises
                // nothing.
                if (_isInForeground != value)
                {
                    _isInForeground = value;

                    if (_isInForeground)
                        BackFromBackground?.Invoke(this, EventArgs.Empty);
                    else
                        GoToBackground?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsLoaded { get; private set; }

        internal bool? IsLastAuthenticationSuccess { get; set; }

        string _idMagasin;
        public string IdMagasin
        {
            get => _idMagasin;
            set
            {
                _idMagasin = value;
                // Only non-empty ids are cached: setting null clears the value in memory but
                // leaves the last cached id, which the constructor reads back on the next start.
                if (!string.IsNullOrEmpty(_idMagasin))
                    CacheService.Current.AddValueString(ID_MAGASIN_KEY, _idMagasin);
            }
        }

        /// <summary>
        /// Written by SetTokenAsync, which mirrors it to secure storage.
        /// </summary>
        public String Token { get; private set; }

        string _config;
        public string Config
        {
            get => _config;
            set
            {
                _config = value;

                // Cached under "CURRENT_CONFIG_KEY", the key InitializeNorlavex reads back for the
                // "config" entry.
                if (!string.IsNullOrEmpty(_config))
                {
                    CacheService.Current.AddValueString("CURRENT_CONFIG_KEY", _config);
                }
            }
        }

        /// <summary>
        /// True as soon as any one of the three game services is activated.
        /// </summary>
        public bool HasJeux => ServiceDescriptor.GET_WEKOHOME.IsActivated() || ServiceDescriptor.GET_SCRATCHINGCARD.IsActivated() || ServiceDescriptor.GET_TOMBOLAHOME.IsActivated();

        public bool HasMaSelection => ServiceDescriptor.MA_SELECTION.IsActivated();
        #endregion

        #region Events
        public event EventHandler BackFromBackground;
        public event EventHandler GoToBackground;
        #endregion

        #region Constructor
        public AppContext(bool isMc18 = false)
        {
            IsMc18 = isMc18;
            // Init must run before CurrentConfig is read; the IdMagasin setter then writes a
            // non-empty cached id straight back to the cache.
            ConfigurationSettings.Init();
            Config = ConfigurationSettings.CurrentConfig;
            IdMagasin = CacheService.Current.GetStringValueIfExist(ID_MAGASIN_KEY);
        }
        #endregion

        #region Methods
        public async Task<string> InitializeAsync()
        {
            // Secure storage is tried first; when it has no entry, a token found in the plain
            // cache is moved into secure storage through SetTokenAsync, and the plain entry is
            // left as is.
            this.Token = await CacheService.Current.GetSecuredStringValueIfExist(TOKEN_KEY);
            if (this.Token == null)
            {
                var tkn = CacheService.Current.GetStringValueIfExist(TOKEN_KEY);
                if (!string.IsNullOrEmpty(tkn))
                    await this.SetTokenAsync(tkn);
            }

            // Same fallback for the card number, read from the cached account data through
            // LegacyAccountWithFidelityCardNumber.
            this.FidelityCardNumber = await CacheService.Current.GetSecuredStringValueIfExist(FIDELITY_CARDNUMBER);
            if (this.FidelityCardNumber == null)
            {
                var account = await DependencyService.Get<CRCCacheService>().Get<LegacyAccountWithFidelityCardNumber>(ServiceDescriptor.MON_COMPTE_INFORMATIONS);
                if (account != null)
                {
                    var fidelityCardNumber = account?.FidelityCardNumber;
                    if (!string.IsNullOrEmpty(fidelityCardNumber))
                        await this.SetFidelityCardNumberAsync(fidelityCardNumber);
                }
            }

            string clearCacheMessage = null;
            // When the cache version check fails, old data is cleared and the message it returns
            // is handed back to the caller for display.
            if (!CacheService.Current.CheckCacheMobileVersionConsistency())
            {
                clearCacheMessage = await CacheService.Current.ClearOldVersionData();
            }

            // False: no sign-in here even without a cached service list; GetTokenAsync signs in
            // right after this method.
            await ReloadServiceBaseUrls(false);
            // Store is reloaded before the account, and both before InitializeNorlavex, which
            // reads IdMagasin and CurrentAccount.
            await ReloadCurrentMagasin();
            await ReloadCurrentAccount();

            if (!IsMc18)
                InitializeNorlavex();
            else if(FidelityCardNumber != FidelityNumberForMc18)
                await ClearCurrentAccountAsync();

            // Set even when a reload failed, since the reload methods log their own exceptions
            // instead of throwing.
            IsInitialized = true;

            return clearCacheMessage;
        }


        /// <summary>
        /// Start of a user already onboarded: the context is read from the cache, then a sign-in
        /// renews the token (and brings the lists still missing). Returns null when all went well,
        /// otherwise the text to show; the app then goes on with the cached data.
        /// </summary>
        public async Task<string> GetTokenAsync()
        {
            try
            {
                var message = await InitializeAsync();
                // On failure the text returned is the first non-null of the cache message, the
                // server error and the generic no-connection text.
                var response = await AuthenticationService.Authenticate(IdMagasin, true);
                if (response == null || !response.IsSuccessfull())
                    return message ?? response?.ErrorMsg ?? Data.TextResources.Commun_PasDeConnexion_Description;

                // Runs again after the sign-in, which may have refreshed the cached service list.
                await ReloadServiceBaseUrls(false);
                // Terminal mode: the card the sign-in was made with is the current card.
                if (IsMc18)
                    await SetFidelityCardNumberAsync(FidelityNumberForMc18);
                return message;
            }
            catch (NoConnectionException e)
            {
                return e.UIMessage;
            }
            catch (AuthenticationException)
            {
                return Data.TextResources.Commun_ErreurInattendue_Description;
            }
        }

        public void Load()
        {
            // Opt-ins are only filled by InitializeNorlavex; when IsMc18 is true they are still
            // null here.
            DependencyService.Get<NorlavexService>().SendOptinAndMobinaute(_optinGameBooleanValue, _optinComBooleanValue);
            // Load does not wait for the memo list initialization started on a new task; IsLoaded
            // is set at once.
            Task.Factory.StartNew<Task>(Models.Liste.ListeMemoManager.Shared.InitializeAsync).FireAndForget();
            IsLoaded = true;
        }

        private void InitializeNorlavex()
        {
            // Key/value pairs sent together to UpdateDeviceInfoFromScratch.
            List<KeyValuePair<string, string>> keyValueList = new List<KeyValuePair<string, string>>();

            keyValueList.Add(new KeyValuePair<string, string>("versionname", DependencyService.Get<Services.DeviceInfo.DeviceInfoService>().GetAppVersion()));
            keyValueList.Add(new KeyValuePair<string, string>("versioncode", DependencyService.Get<Services.DeviceInfo.DeviceInfoService>().GetAppVersionCode()));
            keyValueList.Add(new KeyValuePair<string, string>("config", CacheService.Current.GetStringValueIfExist("CURRENT_CONFIG_KEY")));

            keyValueList.Add(new KeyValuePair<string, string>("magasincourant", IdMagasin));
            // Client id and first name are sent only when both the account and the card number are
            // present; otherwise placeholder values go out.
            if (CurrentAccount != null && !string.IsNullOrEmpty(FidelityCardNumber))
            {

                keyValueList.Add(new KeyValuePair<string, string>("clientid", FidelityCardNumber));
                keyValueList.Add(new KeyValuePair<string, string>("prenom", CurrentAccount.FirstName));
            }
            else
            {
                keyValueList.Add(new KeyValuePair<string, string>("clientid", "0000000000000"));
                keyValueList.Add(new KeyValuePair<string, string>("prenom", string.Empty));
                keyValueList.Add(new KeyValuePair<string, string>("optin_comm", string.Empty));
                keyValueList.Add(new KeyValuePair<string, string>("optin_jeux", string.Empty));
            }

            // The game opt-in is "Y" when either scratch cards or Weko are accepted: for example
            // Grattage false and Weko true gives "N" then "Y".
            _optinGameBooleanValue = GetNorlavexOptinBooleanValue(NotificationRegisterOrigin.Grattage.ToString());
            if (_optinGameBooleanValue == NorlavexBooleanFalseValue)
                _optinGameBooleanValue = GetNorlavexOptinBooleanValue(NotificationRegisterOrigin.Weko.ToString());

            // The communication opt-in comes from the Bons setting alone.
            _optinComBooleanValue = GetNorlavexOptinBooleanValue(NotificationRegisterOrigin.Bons.ToString());

            keyValueList.Add(new KeyValuePair<string, string>("optin_comm", _optinComBooleanValue));
            keyValueList.Add(new KeyValuePair<string, string>("optin_jeux", _optinGameBooleanValue));

            DependencyService.Get<NorlavexService>().UpdateDeviceInfoFromScratch(keyValueList);
        }


        #region Reload Context
        public async Task ReloadCurrentMagasin()
        {
            try
            {
                // "-1" marks that no store was held, so the first load sends no update message.
                string previousId = "-1";
                if (CurrentMagasin != null)
                {
                    previousId = CurrentMagasin.Id;
                }
                // Null when nothing is cached; IdMagasin then keeps its previous value.
                CurrentMagasin = await CacheService.Current.GetDataIfExistAsync<Models.Magasin.Magasin>(ServiceDescriptor.MON_MAGASIN.DataBlobName);
                if (CurrentMagasin != null)
                {
                    IdMagasin = CurrentMagasin.Id;
                }

                CurrentHoraireComputed = default(DateTime);
                // For example a held store "12" and a cached store "15" send
                // CurrentMagasinUpdatedMsg and update the device info; a previous "-1" or a null
                // result sends nothing.
                if (previousId != "-1" && CurrentMagasin != null && previousId != CurrentMagasin.Id)
                {
                    Messenger.Default.Send(new CurrentMagasinUpdatedMsg());
                    DependencyService.Get<Services.NorlavexService>().UpdateDeviceInfoForMagasin(App.AppContext.CurrentMagasin.Id);
                }
            }
            catch (Exception exc)
            {
                // Errors are only logged; the state set before the failure stays.
                Core.Logger.WriteLog(exc);
            }
        }

        public async Task ReloadCurrentAccount()
        {
            try
            {
                var account = await DependencyService.Get<CRCCacheService>().Get<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS);
                // Only a different account replaces the held one; the message is sent even on the
                // first load, but statistics are reset only on later changes.
                if (!CurrentAccount.IsEqualWith(account))
                {
                    CurrentAccount = account;
                    if (_accountInitialized)
                        await DependencyService.Get<Services.Statistics.StatisticsService>().ResetAsync();
                    Messenger.Default.Send(new CurrentAccountUpdatedMsg());
                }
                _accountInitialized = true;
            }
            catch (Exception exc)
            {
                Core.Logger.WriteLog(exc);
            }
        }

        /// <summary>
        /// authIfNoData decides whether a missing or empty service list triggers a sign-in; a crc
        /// of 0 is read as no cached list.
        /// </summary>
        public async Task ReloadServiceBaseUrls(bool authIfNoData = true)
        {
            CRCCacheService crcService = DependencyService.Get<CRCCacheService>();
            CRCCacheService.CRCInfo crcInfo = await crcService.GetCRCInfoAsync(ServiceDescriptor.LISTE_SERVICES);
            if (crcInfo.crc != 0)
            {
                List<ListeServicesItem> services = await crcService.Get<List<ListeServicesItem>>(ServiceDescriptor.LISTE_SERVICES);
                // A cached but empty list: with authIfNoData false the URLs are left untouched;
                // otherwise a sign-in is made, and its result is not applied here.
                if (!services.Any())
                {
                    try
                    {
                        if (!authIfNoData)
                        {
                            return;
                        }

                        await AuthenticationService.Authenticate(IdMagasin, true);
                    }
                    catch (AuthenticationException)
                    {
                        // Only sign-in failures are caught here; other exceptions reach the
                        // caller.
                        Core.Logger.WriteLog($"RELOADSERVICEBASEURL EXCEPTION: No services and authentication failure");
                    }
                }
                else if (_services == null || !_services.IsEqualWith(services))
                {
                    ServiceDescriptor.SetBaseUrls(services);
                    _services = services;
                    Messenger.Default.Send(new CurrentServiceBaseUrlUpdatedMsg());
                }
            }
            else
            {
                try
                {
                    if (!authIfNoData)
                    {
                        return;
                    }
                    // Without a cached list, the list carried in the sign-in response is applied
                    // directly.
                    var authenticationResponse = await AuthenticationService.Authenticate(IdMagasin, true);
                    if (authenticationResponse?.Data?.Services?.Data != null)
                    {
                        List<ListeServicesItem> services = authenticationResponse.Data.Services.Data;
                        if (!_services.IsEqualWith(services))
                        {
                            ServiceDescriptor.SetBaseUrls(services);
                            _services = services;
                            Messenger.Default.Send(new CurrentServiceBaseUrlUpdatedMsg());
                        }
                    }
                }
                catch (AuthenticationException)
                {
                    Core.Logger.WriteLog($"RELOADSERVICEBASEURL EXCEPTION: No services and authentication failure");
                }
            }
        }
        #endregion

        internal async Task<bool> UpdateMagasin(string newMagasinId)
        {
            try
            {
                var crcService = DependencyService.Get<CRCCacheService>();
                // The payload carries the new store id and the referentials of the services,
                // stores, current store, flyers and documents lists.
                var payload = new Models.Magasin.MajMagasinPayload()
                {
                    NoMagasin = newMagasinId,
                    Referentials = new Models.Referentials.ReferentialList
                    {
                        Services = await Models.Referentials.Referential.Create(ServiceDescriptor.LISTE_SERVICES, true),
                        Magasins = await Models.Referentials.Referential.Create(ServiceDescriptor.LISTE_MAGASINS, false),
                        MonMagasin = await Models.Referentials.Referential.Create(ServiceDescriptor.MON_MAGASIN, true),
                        Prospectus = await Models.Referentials.Referential.Create(ServiceDescriptor.LISTE_PROSPECTUS, true),
                        Documents = await Models.Referentials.Referential.Create(ServiceDescriptor.LISTE_DOCUMENTS, true)
                    }
                };

                // Returns true once the post completes, even when response.Data is null; any
                // exception, including one from a null response, returns false.
                var response = await DependencyService.Get<HttpService>().Post<Models.Magasin.MajMagasinResponse>(ServiceDescriptor.MAJ_MAGASINS, payload);

                if (response.Data != null)
                {
                    DependencyService.Get<NorlavexService>().UpdateDeviceInfoForMagasin(newMagasinId);

                    // After the server accepts the store, cached data tied to the old store is
                    // deleted so it is fetched again for the new one.
                    await crcService.DeleteAsync(ServiceDescriptor.MA_SELECTION);
                    await crcService.DeleteAsync(ServiceDescriptor.LISTE_UNIVERS);
                    await crcService.DeleteAsync(ServiceDescriptor.LISTE_DOCUMENTS);
                    await crcService.DeleteAsync(ServiceDescriptor.LE_MARCHE);
                    await crcService.DeleteAsync(ServiceDescriptor.LISTE_BONS);
                    await crcService.DeleteAsync(ServiceDescriptor.HOME);
                    await crcService.DeleteAsync(ServiceDescriptor.INFO_CARBURANT);
                    await crcService.DeleteAsync(ServiceDescriptor.PLAN_MAGASIN);
                    await crcService.DeleteAsync(ServiceDescriptor.PLAN_MAGASIN_CENTRES_INTERETS);
                    await crcService.DeleteAsync(ServiceDescriptor.GET_FILES_AND_TICKET_ATTENTE);
                    App.AppContext.DateCarburant = default(DateTime);
                    
                    // Referentials are updated from the response, then statistics are reset.
                    await Models.Referentials.ReferentialsUtils.UpdateReferentials(payload.Referentials, response.Data);
                    await DependencyService.Get<Services.Statistics.StatisticsService>().ResetAsync();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal async Task ClearCurrentAccountAsync()
        {
            // Memory is cleared first, then the token, the card number, the account-bound cache
            // entries and the statistics; exceptions are swallowed, so the cleanup may stop
            // partway.
            try
            {
                CurrentAccount = null;
                // The token is cleared in memory and removed from secure storage.
                await SetTokenAsync(null);

                await SetFidelityCardNumberAsync(null);

                var cacheService = DependencyService.Get<CRCCacheService>();
                await cacheService.DeleteAsync(ServiceDescriptor.LISTE_VOUCHER);
                await cacheService.DeleteAsync(ServiceDescriptor.GET_AVANTAGES_HISTORY);
                await cacheService.DeleteAsync(ServiceDescriptor.MON_COMPTE_INFORMATIONS);
                await cacheService.DeleteAsync(ServiceDescriptor.GET_TICKETS);
                await cacheService.DeleteAsync(ServiceDescriptor.GET_TICKET_DETAILS);
                await cacheService.DeleteAsync(ServiceDescriptor.GET_ADDRESS_BILLING);
				await cacheService.DeleteAsync(ServiceDescriptor.GET_WEKOHISTORY);
                await cacheService.DeleteAsync(ServiceDescriptor.LISTE_BONS);
                // The service list is deleted as well, which is why logout reloads it afterwards.
                await cacheService.DeleteAsync(ServiceDescriptor.LISTE_SERVICES);
                await cacheService.DeleteAsync(ServiceDescriptor.HOME);
                await cacheService.DeleteAsync(ServiceDescriptor.MA_SELECTION);

                await DependencyService.Get<Services.Statistics.StatisticsService>().ResetAsync();
            }
            catch (Exception)
            { }
        }
        #endregion


        #region PrivateMethods

        private string GetNorlavexOptinBooleanValue(string cacheStringKey)
        {
            // For example "AcceptNotificationBons" holding "True" gives "Y"; a missing entry gives
            // "N"; Convert.ToBoolean throws FormatException on any text other than True or False.
            var response = CacheService.Current.GetStringValueIfExist("AcceptNotification" + cacheStringKey);
            if (response != null)
            {
                return (System.Convert.ToBoolean(response)) ? NorlavexBooleanTrueValue : NorlavexBooleanFalseValue;
            }
            return NorlavexBooleanFalseValue;
        }

        #endregion

        #region PublicMethods

        public async Task ClearServicesOnLogoutAsync()
        {
            // Norlavex is told of the logout before the local account data is cleared.
            DependencyService.Get<NorlavexService>().UpdateDeviceInfoForLogOut();
            await App.AppContext.ClearCurrentAccountAsync();
            // Token and service list are gone: a sign-in without the card brings both back before the screens reload.
            await ReloadServiceBaseUrls();
            Messenger.Default.Send(new Bill.Tools.Messages.Msg.FidelityCardDeletedMsg());
            // Mobile payment data is cleared last, after screens were told the card is gone.
            await DependencyService.Get<Services.PaiementMobile.PaiementMobileService>().ClearAsync();
        }

        #endregion

        #region HelperMethods
        internal async Task SetTokenAsync(string token)
        {
            // The value in memory is set before the storage write, so it holds the new token even
            // when that write fails; failures are logged, not thrown.
            this.Token = token;
            try
            {
                if (string.IsNullOrEmpty(this.Token))
                {
                    SecureStorage.Remove(TOKEN_KEY);
                    return;
                }
                else
                    await SecureStorage.SetAsync(TOKEN_KEY, this.Token);
            }
            catch (Exception exc)
            {
                Core.Logger.WriteLog($"Error while setting Token in secure storage {exc}");
                return;
            }
        }

        internal Task SetFidelityCardNumberAsync(string fidelityCardNumer)
        {
            // In the mock configuration every value, null included, is replaced by a fixed number,
            // so clearing keeps a card number.
            if (Tools.Framework.ConfigurationSettings.CurrentConfig.Equals(Tools.Framework.ConfigurationSettings.MOCK_CONFIG))
                fidelityCardNumer = "2950972719579";

            this.FidelityCardNumber = fidelityCardNumer;
            try
            {
                if (string.IsNullOrEmpty(this.FidelityCardNumber))
                {
                    SecureStorage.Remove(FIDELITY_CARDNUMBER);
                    return Task.CompletedTask;
                }
                else
                    return SecureStorage.SetAsync(FIDELITY_CARDNUMBER, this.FidelityCardNumber);
            }
            catch (Exception exc)
            {
                Core.Logger.WriteLog($"Error while setting Token in secure storage {exc}");
                return Task.CompletedTask;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Reads only NUMERO_CARTE from the cached account JSON; used as the card number fallback
        /// in InitializeAsync.
        /// </summary>
        public class LegacyAccountWithFidelityCardNumber
        {
            [JsonProperty("NUMERO_CARTE")]
            public string FidelityCardNumber { get; set; }
        }

        #endregion
    }
}
