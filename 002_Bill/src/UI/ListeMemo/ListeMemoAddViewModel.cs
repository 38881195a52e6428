/*
 * View model for the page that adds an entry to the memo list, either from typed text or from a
 * scanned product barcode. It registers with the shared list manager while the page is shown. Each
 * change to the search text requests suggestions, and SuggestionsReceived applies only replies
 * that match the current text. Picking a suggestion or the typed text adds it and closes the page
 * on success. A scan result is posted to the scan service, and the product's label and EAN are
 * added with metadata; otherwise an error is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Bill.Controls;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.InfoProduit;
using Bill.Models.Liste;
using Bill.Models.Scan;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools;
using Bill.Tools.Framework;
using Bill.UI.Scan;

using Xamarin.Forms;

namespace Bill.UI.ListeMemo
{
    public class ListeMemoAddViewModel : ViewModelExtended, IListeMemoListener, IScanListener
    {
        #region Properties
        public ICommand BackCommand => new Command(() => NavigationService.PopViewFromTabControl());
        public CommandAsync ScanRequestCommand => new CommandAsync(ScanRequestClickedAsync);
        public ICommand AddCurrentSearchCommand => new Command(AddCurrentSearch);
        public ICommand SuggestionSelectedCommand => new Command<string>(SuggestionSelected);

        private List<string> _suggestions = new List<string>();
        public List<string> Suggestions
        {
            get => _suggestions;
            set => Set(() => Suggestions, ref _suggestions, value);
        }

        private string _searchString;
        public string SearchString
        {
            get => _searchString;
            set
            {
                // Only when Set reports a real change are suggestions refreshed and scan
                // visibility recomputed. The scan button stays visible only while product info is
                // active and the search box is empty.
                if(Set(() => SearchString, ref _searchString, value))
                {
                    // Not awaited, so typing isn't blocked; the suggestions come back later
                    // through SuggestionsReceived.
                    UpdateSuggestions().FireAndForget();
                    IsScanVisible = _isServiceInfoProduitActive && string.IsNullOrEmpty(SearchString);
                }
            }
        }

        /// <summary>
        /// Computed in OnAppearing and read by the SearchString setter, so scan visibility depends
        /// on the last appearance.
        /// </summary>
        bool _isServiceInfoProduitActive;
        private bool _hasSuggestion;
        public bool HasSuggestion
        {
            get => _hasSuggestion;
            set => Set(() => HasSuggestion, ref _hasSuggestion, value);
        }
        private bool _isScanVisible;
        public bool IsScanVisible
        {
            get => _isScanVisible;
            set => Set(() => IsScanVisible, ref _isScanVisible, value);
        }
        #endregion

        #region Constructor
        public ListeMemoAddViewModel()
            : base(StatisticsInfo.Modules.ListMemo, TrackView.ListeMemo)
        {

        }
        #endregion

        #region Life cycle
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Paired with RemoveListener in OnDisappearing so the manager doesn't keep calling a
            // page that is no longer shown.
            ListeMemoManager.Shared.AddListener(this);

            // Scanning needs the product-info service to be activated, and it is turned off when
            // the context's IsMc18 flag is set.
            _isServiceInfoProduitActive = ServiceDescriptor.INFOS_PRODUITS.IsActivated() && !App.AppContext.IsMc18;
            IsScanVisible = _isServiceInfoProduitActive;
        }
        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            ListeMemoManager.Shared.RemoveListener(this);
        }

        #endregion

        #region Implements IListeMemoListener
        public void ListSynchronized()
        {
        }
        #endregion

        #region Suggestions
        private async Task UpdateSuggestions()
        {
            await ListeMemoManager.Shared.RequestSuggestionsFor(SearchString);
        }

        public void SuggestionsReceived(string searchedExpression, IEnumerable<string> suggestions)
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                // A reply for an older search string is dropped so it can't overwrite suggestions
                // for newer text. HasSuggestion is still recomputed from whatever list is current.
                if (searchedExpression == SearchString)
                {
                    Suggestions = new List<string>(suggestions);
                }
                HasSuggestion = Suggestions.Any();
            });
        }
        #endregion

        #region Commands
        private void AddCurrentSearch()
        {
            // Null or empty text does nothing; otherwise it follows the same path as picking a
            // suggestion.
            if (!string.IsNullOrEmpty(SearchString))
            {
                SuggestionSelected(SearchString);
            }
        }


        /// <summary>
        /// The page closes only when AddAsync reports that the entry was added; otherwise it stays
        /// open.
        /// </summary>
        async void SuggestionSelected(string suggestion)
        {
            if(await ListeMemoManager.Shared.AddAsync(suggestion))
            {
                NavigationService.PopViewFromTabControl();
            }
        }

        public void GotScanResult(ScanResult result)
        {
            // The scan popup is closed before the lookup starts.
            NavigationService.PopModal(false, true);
            var scanedCode = result.BarcodeValue;


            var payload = new ScanPayload
            {
                Code = scanedCode,
                Token = App.AppContext.Token,
                Type = result.BarcodeFormat,
                Addon = result.BarcodeAddon
            };

            // The lookup runs on a background task, so GotScanResult returns at once. A null
            // response, missing data, an unsuccessful status, or data that doesn't convert to
            // product details all leave isAdded false and show the error.
            Task.Run(async () =>
            {
                bool isAdded = false;

                var httpService = DependencyService.Get<HttpService>();
                var scanResponse = await httpService.Post<GenericResponseWithCRC<ScanDataResponse>>(ServiceDescriptor.SCAN, payload);
                if (scanResponse?.Data != null && scanResponse.IsSuccessfull())
                {
                    // Anything other than a JObject becomes null here and falls through to the
                    // error message.
                    var resp = scanResponse.Data.Value as Newtonsoft.Json.Linq.JObject;
                    var infoProduit = resp?.ToObject<InfoProduitDetails>();
                    if (infoProduit != null)
                    {
                        var metadata = new ExpMemoMetadata("Info produit", 0, infoProduit.Ean, null, Bill.App.AppContext.CurrentMagasin.Name);
                        await ListeMemoManager.Shared.AddAsync(infoProduit.Libelle, infoProduit.Ean, null, metadata);
                        NavigationService.PopViewFromTabControl();
                        isAdded = true;
                    }

                }

                if (!isAdded)
                {
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.ListeMemo_Scan_AjoutImpossible);
                }
            });
        }

        private async Task ScanRequestClickedAsync()
        {
            // The popup opens even without camera access: CanScan is then false and SaisieManuelle
            // is set. Scanning is limited to the EAN-8, EAN-13 and UPC-E formats.
            var canAccessToCamera = await ScanView.CanAccessToScan();
            await NavigationService.PushModal(new PopupScanViewModel(this, new List<string> { "EAN_8", "EAN_13", "UPC_E" }, true, true)
            {
                Tips = TextResources.Scan_ScanControle_ConseilProduit,
                SaisieManuelle = true,
                CanScan = canAccessToCamera,
            });
        }
        #endregion
    }
}
