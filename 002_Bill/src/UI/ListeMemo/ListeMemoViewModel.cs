/*
 * Runs a memo list screen. The view model mirrors the entries held by the shared ListeMemoManager
 * into a bindable list. It pushes edits, deletions and selection toggles back to the manager, and
 * reloads whenever the manager reports a synchronization. ReloadList is the central path: the
 * constructor, a successful cache initialization, deletion of selected entries and
 * ListSynchronized all go through it, and it ends by recomputing the select-all checkbox, the
 * empty flag and the subtitle on the UI thread. The flag _allItemsCheckboxChangedFromCode stops
 * code-driven checkbox updates from starting another select-all or deselect-all. Row taps open a
 * coupon, market or product-info screen, chosen by the entry's recorded origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Liste;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.ListeMemo
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ListeMemoView : TabContentView
    {
        public ListeMemoView ()
        {
            // InitializeComponent runs first so ListeMemoViewInstance is already assigned when it
            // is registered in the new name scope below.
            InitializeComponent ();
            // As x:Name would: the rows' template finds this view by name to bind its commands.
            var nameScope = new Xamarin.Forms.Internals.NameScope ();
            Xamarin.Forms.Internals.NameScope.SetNameScope (this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName (nameof (ListeMemoViewInstance), ListeMemoViewInstance);
        }
    }

    public class ListeMemoViewModel : ViewModelExtended, IListeMemoListener
    {
        /// <summary>
        /// Registering as a listener lets the manager call ListSynchronized. The first ReloadList
        /// shows whatever the manager already holds, before OnAppearingAsync initializes the cache.
        /// </summary>
        public ListeMemoViewModel () : base (StatisticsInfo.Modules.ListMemo, TrackView.ListeMemo)
        {
            ListeMemoManager.Shared.AddListener (this);
            ReloadList ();
        }

        public override async Task OnAppearingAsync ()
        {
            // Reloads only when InitializeCacheAsync returns true; otherwise the rows built
            // earlier stay as they are.
            if (await ListeMemoManager.Shared.InitializeCacheAsync ())
            {
                ReloadList ();
            }
        }

        public override void OnAppearing ()
        {
            base.OnAppearing ();
            // Each time the view appears, recomputes the any-selected and select-all flags from
            // the current rows.
            UpdateAllItemsCheckboxSelected ();
        }

        #region EVENTS

        /// <summary>
        /// Each of these command properties builds a new Command on every read, so no command
        /// object keeps state between reads.
        /// </summary>
        public Command AddItemRequestCommand => new Command (AddItemRequestClicked);

        public Command ItemUnfocusedCommand =>
            new Command<MemoEntryViewModel> (async memoEntryViewModel => await ItemUnfocusedAsync (memoEntryViewModel));

        public Command DeleteItemCommand =>
            new Command<MemoEntryViewModel> (async memoEntryViewModel => await DeleteItemClickedAsync (memoEntryViewModel));

        public Command NavigateCommand =>
            new Command<MemoEntryViewModel> (async memoEntry => await NavigateCommandAsync (memoEntry));

        public Command RefreshCommand => new Command (async () => await RefreshServerDataAsync ());

        public Command IsSelectedChangedCommand =>
            new Command<MemoEntryViewModel> (IsSelectedChanged);

        public Command BottomCheckboxSelectedChangedCommand => new Command (() =>
        {
            // Goes through the setter, where _allItemsCheckboxChangedFromCode is false, so the
            // flip also selects or deselects every row.
            AllItemsCheckboxSelected = !AllItemsCheckboxSelected;
        });

        public Command DeleteSelectedCommand => new Command (DeleteSelected);

        public Command ReOrderCommand => new Command (ReOrder);

        #endregion

        #region PROPERTIES

        public bool IsMc18 => App.AppContext.IsMc18;

        public List<IMemoEntry> List
        {
            get => _list;
            set
            {
                // Set returns true only when the value actually changed; the subtitle depends on
                // the count, so it is re-notified only then.
                if (Set (() => List, ref _list, value))
                {
                    RaisePropertyChanged ("SousTitre");
                }
            }
        }

        public bool IsListEmpty
        {
            get => _isListEmpty;
            set => Set (() => IsListEmpty, ref _isListEmpty, value);
        }

        public bool IsAnyItemSelected
        {
            get => _isAnyItemSelected;
            set
            {
                if (Set (() => IsAnyItemSelected, ref _isAnyItemSelected, value))
                {
                    // Mirrors the flag as an opacity of 1 or 0 for binding.
                    IsAnyItemSelectedOpacity = IsAnyItemSelected ? 1 : 0;
                }
            }
        }

        public double IsAnyItemSelectedOpacity
        {
            get => _isAnyItemSelectedOpacity;
            set => Set (() => IsAnyItemSelectedOpacity, ref _isAnyItemSelectedOpacity, value);
        }

        public bool AllItemsCheckboxSelected
        {
            get => _allItemsCheckboxSelected;
            set
            {
                // Only a change not made by UpdateAllItemsCheckboxSelected reaches SelectAll or
                // UnSelectAll; that method raises _allItemsCheckboxChangedFromCode around its own
                // writes.
                if (Set (() => AllItemsCheckboxSelected, ref _allItemsCheckboxSelected, value) &&
                    _allItemsCheckboxChangedFromCode == false)
                {
                    AllItemsCheckboxIsSelectedChanged ();
                }
            }
        }

        public string SousTitre
        {
            get
            {
                // A null list or fewer than two entries uses the singular format. A null list
                // passes a null count, which string.Format renders as empty text; three entries
                // use the plural format with 3.
                if (List == null || List.Count < 2)
                {
                    return string.Format (Bill.Data.TextResources.ListeMemo_General_SousTitreSingulier,
                        List?.Count);
                }

                return string.Format (TextResources.ListeMemo_General_SousTitre, List.Count);
            }
        }

        #endregion

        #region FIELDS

        private List<IMemoEntry> _list = new List<IMemoEntry> ();
        private bool _isListEmpty;
        private bool _isAnyItemSelected;
        private double _isAnyItemSelectedOpacity;
        private bool _allItemsCheckboxChangedFromCode;
        private bool _allItemsCheckboxSelected;

        #endregion

        #region ADD ITEM

        async void ReOrder ()
        {
            // Opens the reorder screen modally; this method does not reload the list.
            await NavigationService.PushModal (new ListeMemoReorderViewModel (), true);
        }

        private void AddItemRequestClicked ()
        {
            NavigationService.PushViewFromTabControl (new ListeMemoAddViewModel ());
        }

        #endregion

        #region DELETE ITEM

        private void DeleteSelected ()
        {
            // Asks the manager for its selected entries rather than reading the local rows, so no
            // prompt appears when the manager holds no selection.
            if (ListeMemoManager.Shared.GetExpressions(ListeMemoManager.MemoSelectionState.SELECTED).Any ())
            {
                ThreadHelper.InvokeOnUIThread (async () =>
                {
                    // DisplayAlert returns true only for the confirm button, so removal and reload
                    // happen only after the user confirms.
                    if (await Application.Current.MainPage.DisplayAlert (
                        TextResources.ListeMemo_Suppression_TitrePopUp,
                        TextResources.ListeMemo_Suppression_DescriptionPopUp,
                        TextResources.ListeMemo_Suppression_Validation,
                        TextResources.ListeMemo_Suppression_Annulation))
                    {
                        await ListeMemoManager.Shared.RemoveSelectedExpressions ();
                        ReloadList ();
                    }
                });
            }
        }

        private async void UnSelectAll ()
        {
            // Local rows change first so the checkboxes update at once; the manager is updated
            // afterwards. Callers do not await this async void method.
            foreach (var item in List)
            {
                item.IsSelected = false;
            }

            await ListeMemoManager.Shared.DeselectAllAsync ();
        }

        private async void SelectAll ()
        {
            foreach (var item in List)
            {
                item.IsSelected = true;
            }

            await ListeMemoManager.Shared.SelectAllAsync ();
        }

        #endregion

        #region METHODS

        private async Task RefreshServerDataAsync ()
        {
            try
            {
                // The finally block clears IsRefreshing even if synchronization throws. No reload
                // happens here; reloads arrive through ListSynchronized.
                await ListeMemoManager.Shared.TrySynchronization ();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private async Task ItemUnfocusedAsync (MemoEntryViewModel entry)
        {
            // Ignores a null entry or null text.
            if (entry?.RawText == null)
            {
                return;
            }

            // Trimming decides the outcome. "  milk " is stored as "milk", while "   " trims to
            // nothing and removes the entry.
            var tempText = entry.RawText.Trim ();

            if (tempText.Length == 0)
            {
                await ListeMemoManager.Shared.RemoveExpression (entry.Entry);
            }
            else
            {
                await ListeMemoManager.Shared.UpdateExpression(entry.Entry, tempText);
            }
        }

        private async Task NavigateCommandAsync(MemoEntryViewModel memoEntryViewModel)
        {
            // Navigation runs only with a current store and a navigable entry.
            if (App.AppContext != null && App.AppContext.CurrentMagasin != null && memoEntryViewModel.IsNavigable)
            {
                var disableNavigationText = string.Format(TextResources.ListeMemo_Navigation_MauvaisMagasin,
                    App.AppContext.CurrentMagasin.Name);

                // An entry without metadata, or one saved for a different store, shows an error
                // naming the current store and goes nowhere.
                if (memoEntryViewModel?.MemoMetadata == null || memoEntryViewModel.MemoMetadata.MagasinName != App.AppContext.CurrentMagasin.Name)
                {
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups,
                        disableNavigationText);
                    return;
                }

                // Any origin not listed below leaves the screen unchanged.
                switch (memoEntryViewModel.MemoMetadata.Origin)
                {
                    case "Bon":
                        var detail = new Coupons.CouponDetailsViewModel();
                        detail.AddParameter("id", memoEntryViewModel.MemoMetadata.ProductId.ToString());
                        detail.AddParameter("FromListeMemo", "true");
                        await NavigationService.PushModal(detail, false, false);
                        break;
                    case "Le marché":
                        // A market product is checked for availability first, under the view
                        // model's cancellation token; an unavailable product gets the same store
                        // error.
                        var isProductAvailable = await Marche.MarcheDetailViewModel.IsProductAvailable(
                            (int) memoEntryViewModel.MemoMetadata.ProductId, ViewModelCancellationToken);
                        if (!isProductAvailable)
                        {
                            MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups,
                                disableNavigationText);
                            return;
                        }

                        Marche.MarcheDetailViewModel marcheDetailViewModel = new Marche.MarcheDetailViewModel();
                        marcheDetailViewModel.AddParameter("id", memoEntryViewModel.MemoMetadata.ProductId.ToString());
                        NavigationService.PushViewFromTabControl(marcheDetailViewModel);
                        break;
                    // Both origins share the EAN path. IsLoading is set and cleared through
                    // main-thread posts, and it is cleared even when the EAN is empty and nothing
                    // is pushed.
                    case "Ma sélection" when true:
                    case "Info produit" when true:
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsLoading = true;
                        });
                        
                        string ean = memoEntryViewModel?.MemoMetadata?.Ean;
                        
                        if (!string.IsNullOrEmpty(ean))
                        {
                            var infoProduit = new Bill.UI.InfoProduit.InfoProduitViewModel()
                            {
                                HasBackButton = true,
                                HasScanButton = false
                            };
                            infoProduit.AddParameter("ecranorigine",
                                Models.InfoProduit.InfoProduitTagOrigin.MemoFromScan.ToString());
                            infoProduit.AddParameter("ean", ean);
                            NavigationService.PushViewFromTabControl(infoProduit);
                        }
                        
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsLoading = false;
                        });
                        
                        break;
                    case "Prospectus":
                        // Promotion entries open product info by promotion product id rather than
                        // by EAN.
                        InfoProduit.InfoProduitViewModel infoProduitModel = new InfoProduit.InfoProduitViewModel ()
                        {
                            HasBackButton = true,
                            HasScanButton = false
                        };
                        infoProduitModel.AddParameter ("ecranorigine",
                            Models.InfoProduit.InfoProduitTagOrigin.MemoFromPromotion.ToString ());
                        infoProduitModel.AddParameter ("promotionproduitid",
                            memoEntryViewModel.MemoMetadata.ProductId.ToString ());
                        NavigationService.PushViewFromTabControl (infoProduitModel);
                        break;
                }
            }
        }


        private async Task DeleteItemClickedAsync (MemoEntryViewModel entry)
        {
            // Assigning a new filtered list goes through the setter, so the UI and subtitle
            // refresh. The checkbox is recomputed before the manager removal is awaited.
            List = List.Where (item => item != entry).ToList ();
            UpdateAllItemsCheckboxSelected ();
            await ListeMemoManager.Shared.RemoveExpression (entry.Entry);
        }

        private void IsSelectedChanged (MemoEntryViewModel entry)
        {
            if (entry?.Entry == null)
            {
                return;
            }

            // The toggle is not awaited. The checkbox state is recomputed from the rows' current
            // IsSelected values, not from the manager's result.
            ListeMemoManager.Shared.ToggleExpressionsAsync (entry.Entry).FireAndForget ();
            UpdateAllItemsCheckboxSelected ();
        }

        private void AllItemsCheckboxIsSelectedChanged ()
        {
            if (AllItemsCheckboxSelected)
            {
                SelectAll ();
            }
            else
            {
                UnSelectAll ();
            }
        }

        private void UpdateAllItemsCheckboxSelected ()
        {
            // Example: three rows with two selected gives IsAnyItemSelected true and leaves the
            // select-all box unchecked. The box is checked only when the list is non-empty and
            // every row is selected.
            IsAnyItemSelected = List.Any (entry => entry.IsSelected);

            if (List.Count == 0)
            {
                // Each write is wrapped in the code-change flag so the setter does not cascade
                // into SelectAll or UnSelectAll.
                _allItemsCheckboxChangedFromCode = true;
                AllItemsCheckboxSelected = false;
                _allItemsCheckboxChangedFromCode = false;
            }
            else if (List.All (entry => entry.IsSelected))
            {
                _allItemsCheckboxChangedFromCode = true;
                AllItemsCheckboxSelected = true;
                _allItemsCheckboxChangedFromCode = false;
            }
            else
            {
                _allItemsCheckboxChangedFromCode = true;
                AllItemsCheckboxSelected = false;
                _allItemsCheckboxChangedFromCode = false;
            }
        }

        public void ListSynchronized ()
        {
            ReloadList ();
        }

        private void ReloadList ()
        {
            // Builds fresh row view models from selected and unselected entries alike, ordered by
            // Ordre.
            var synchronizedEntries = new List<MemoEntryViewModel> (ListeMemoManager.Shared.GetExpressions(ListeMemoManager.MemoSelectionState.BOTH)
                .Select (entry => new MemoEntryViewModel (entry)).OrderBy (x => x.Ordre));

            // we compare entries to agregate selection states
            string stringifySelectionState (IMemoEntry entry) =>
                entry.EntryName + entry.EntryComplement + (entry.IsSelected ? "1" : "0");

            // Each entry becomes name, complement and a selection bit, joined with "-". A "Lait"
            // entry with complement "1L", unselected, gives "Lait1L0". Any difference in order,
            // text or selection replaces the whole list.
            if ((string.Join ("-", synchronizedEntries.Select (stringifySelectionState)) !=
                 string.Join ("-", List.Select (stringifySelectionState))))
            {
                // The replacement runs on the UI thread; the states below are queued after it.
                ThreadHelper.InvokeOnUIThread (() =>
                {
                    List = new List<IMemoEntry> (synchronizedEntries);
                });
            }
            else
            {
                // When nothing visible differs, the existing row objects are kept and only receive
                // the new underlying Entry, so bound rows are not rebuilt. The cast expects each
                // row to be a MemoEntryViewModel.
                var cachedEntries = List.Cast<MemoEntryViewModel> ().ToList ();
                for (var i = 0; i < synchronizedEntries.Count; i++)
                {
                    cachedEntries[i].Entry = synchronizedEntries[i].Entry;
                }
            }

            // Queued after any list replacement above, so the flags and subtitle are computed from
            // the new list.
            ThreadHelper.InvokeOnUIThread (() =>
            {
                UpdateAllItemsCheckboxSelected ();
                IsListEmpty = !List.Any ();
                RaisePropertyChanged ("SousTitre");
            });
        }

        public void SuggestionsReceived (string searchedExpression, IEnumerable<string> suggestions)
        {
        }

        #endregion
    }
}
