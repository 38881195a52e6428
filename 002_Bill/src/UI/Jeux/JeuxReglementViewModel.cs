/*
 * Drives the game-rules popup. Tapping the check toggles acceptance, and that enables the validate
 * command. Validating saves the rules version under a key tied to the store and the fidelity card,
 * first in the local cache and then through a settings POST. After that it closes the popup and
 * runs the caller's callback. The rules open either as a downloaded PDF or in a modal web view.
 * Leaving the popup without accepting sends navigation back to the home tab or pops the tab view.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Bill.Helpers;
using Bill.Models.Services;
using Bill.Data;
using Bill.Core;
using Bill.Services.Http;
using Xamarin.Essentials;
using Bill.Services;
using Microsoft.AppCenter.Analytics;
using Bill.UI.Divers;
using Bill.Services.Statistics;
using Bill.UI.TabControl;
using static Bill.Services.NorlavexService;
using Bill.Models.Settings;

namespace Bill.UI.Jeux
{
    public class JeuxReglementViewModel : ViewModelExtended
    {
        private bool _isCheck;
        public bool IsCheck
        {
            get
            {
                return _isCheck;
            }
            set
            {
                // Set returns true only when the value actually changed, so the validate command's
                // enabled state is rechecked just on real toggles.
                if (Set(() => IsCheck, ref _isCheck, value))
                {
                    ValidateCmd.ChangeCanExecute();
                }
            }
        }

        public Command ValidateCmd { get; set; }
        /// <summary>
        /// Each read builds a new CommandAsync, so every binding that reads this property gets its
        /// own command instance.
        /// </summary>
        public Command OpenPdfCmd
        {
            get
            {
                return new CommandAsync(OpenReglement);
            }
        }

        public Command ClosePopupCmd
        {
            get
            {
                return new Command(ClosePopup);
            }
        }

        public Command CheckCmd
        {
            get
            {
                return new Command(Check);
            }
        }

        public Action DoAfterValidation { get; set; }

        public bool IsOptional { get; set; }

        public bool PreventPopBack { get; set; }

        public string Url { get; internal set; }
        public string Version { get; internal set; }
        public string GameName { get; internal set; }
        public bool IsPdf { get; internal set; }

        /// <summary>
        /// ValidateCmd is created once with IsValid as its can-execute predicate, so it stays
        /// disabled until IsCheck becomes true.
        /// </summary>
        public JeuxReglementViewModel()
            : base(StatisticsInfo.Modules.None, TrackView.None)
        {
            ValidateCmd = new Command(Validate, IsValid);
        }

        private bool IsValid(object arg)
        {
            if (IsCheck)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The network check comes first, so nothing is cached or posted while offline. Any
        /// exception thrown after it is caught below, clears the loading state and shows the rules
        /// error message.
        /// </summary>
        private async void Validate(object obj)
        {
            try
            {
                if (!IsNetworkConnected)
                {
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_PasDeConnexion_Description);
                    return;
                }

                // With game "Weko", store 12 and card 345, the key is
                // "HasAlreadyReadWekoReg12Card345". It is null when there is no card number, which
                // leads to the unexpected-error branch.
                string versionRead = GetReglementStatusKey(GameName);

                if (string.IsNullOrEmpty(versionRead))
                {
                    MessageHelper.DisplayError(TextResources.Commun_ErreurInattendue_Titre, TextResources.Commun_ErreurInattendue_Description);
                    NavigationService.PopPopin();
                    return;
                }
                IsLoading = true;

                // The cache is written before the POST, so the local record of the read version
                // exists even if the request then fails.
                CacheService.Current.AddValueString(versionRead, Version);

                var payload = new SettingsUpdatePayload();
                payload.MSettings.Add(new Param(versionRead, Version));

                var response = await DependencyService.Get<HttpService>().Post<Bill.Services.Http.GenericResponseWithCRC<SettingsUpdateResponse>>(ServiceDescriptor.SET_SETTINGS, payload);
                IsLoading = false;

                // The popup closes and the callback runs only after the POST returns without
                // throwing. On an exception the popup stays open.
                NavigationService.PopPopin();
                DoAfterValidation?.Invoke();
            }
            catch (Exception)
            {
                IsLoading = false;
                MessageHelper.DisplayError(TextResources.Jeux_Reglement_ErreurTitre, TextResources.Jeux_Reglement_ErreurDescription);
            }
        }

        /// <summary>
        /// This runs only when the user never accepted. With a single entry on the navigation stack
        /// it swaps to the home tab. Otherwise it pops the tab view unless PreventPopBack is set.
        /// The base handler runs in every case.
        /// </summary>
        public override void OnDisappearing(bool mustPersist = false)
        {
            if (!IsCheck)
            {
                if (NavigationService.GetNavigationStackCount == 1)
                {
                    NavigationService.ReplaceViewFromTabControl(TabControl.Tabs.Accueil, false);
                }
                else
                {
                    if (!PreventPopBack)
                    {
                        NavigationService.PopViewFromTabControl();
                    }
                }
            }
            base.OnDisappearing(mustPersist);
        }

        /// <summary>
        /// The key combines game, store and card number, so acceptance is tracked per card and per
        /// store. Null means no card is known.
        /// </summary>
        public static string GetReglementStatusKey(string game)
        {
            if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
            {
                return $"HasAlreadyRead{game}Reg{ App.AppContext.IdMagasin}Card{ App.AppContext.FidelityCardNumber}";
            }
            return null;
        }

        private async Task OpenReglement()
        {
            if (!IsNetworkConnected)
            {
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_PasDeConnexion_Description);
                return;
            }
            // For a PDF, the file is downloaded locally and opened with the PDF MIME type.
            // Otherwise the URL is encoded and shown in a modal web view.
            if (IsPdf)
            {
                IsLoading = true;
                string filePath = await UrlHelper.DownloadFileAsync(Url, TextResources.Jeux_Reglement_TitreFichier);

                OpenFileHelper openFileHelper = new OpenFileHelper();
                openFileHelper.OpenFileFromPath(filePath, "application/pdf");
                IsLoading = false;
            }
            else
            {
                NavigationService.PushModal(new PopUpWebViewModel(UrlHelper.UrlEncode(Url), TextResources.Jeux_ReglementModal_TitreVue, StatisticsInfo.Modules.None));
            }
        }

        private void Check()
        {
            IsCheck = !IsCheck;
            ValidateCmd.ChangeCanExecute();

        }

        private void ClosePopup()
        {
            NavigationService.PopPopin();
        }

    }
}
