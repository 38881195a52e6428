/*
 * Shows the store plan's categories and handles navigation from them. On appearing, the selection
 * is cleared and the plan is loaded through the cache service, then the categories of the first
 * floor of the first item are exposed. Picking a category pushes a list of its reperes and resets
 * the selection. The plan command opens one reused plan view model modally.
 */
using Bill.Core;
using Bill.Models.Magasin.Plan;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.Magasin.Plan.List
{
    public class PlanHomeListViewModel : ViewModelExtended
    {
        #region Private fields
        List<PlanCategoriesRepere> _storeCategories;
        PlanCategoriesRepere _selectedCategorie;
        /// <summary>
        /// Created on the first GoToPlan call and reused afterwards, with its parameters cleared
        /// before each display.
        /// </summary>
        PlanViewModel _planViewModel;
        #endregion

        #region Public Properties
        public List<PlanCategoriesRepere> StoreCategories
        {
            get => _storeCategories;
            set => Set(() => StoreCategories, ref _storeCategories, value);
        }

        public PlanCategoriesRepere SelectedCategorie
        {
            get => _selectedCategorie;
            set
            {
                // Set returns true only when the value changed, and the null check skips
                // navigation when the selection is being reset.
                if (Set(() => SelectedCategorie, ref _selectedCategorie, value) && value != null)
                {
                    NavigationService.PushViewFromTabControl(new PlanItemsListViewModel { ItemsList = _selectedCategorie.Reperes, Title = _selectedCategorie.CategoryLabel });
                    // Resetting to null lets the same category be picked again; this nested setter
                    // call does not navigate because the value is null.
                    SelectedCategorie = null;
                }
            }
        }

        /// <summary>
        /// Command to open the store plan.
        /// </summary>
        public CommandAsync GoToPlanCommand => new CommandAsync(GoToPlan);
        #endregion

        #region Constructors
        public PlanHomeListViewModel() : base(StatisticsInfo.Modules.Plans, TrackView.None)
        {
        }
        #endregion

        #region Basic Public Methods
        public override Task OnAppearingAsync()
        {
            SelectedCategorie = null;
            return LoadAsync();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Call the API to load the plan and expose the categories of its first floor.
        /// </summary>
        async Task LoadAsync()
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsLoading = true;
                IsLoaded = false;
            });

            try
            {
                // The anonymous flag passed to the cache service is the current network state.
                bool isRequestAnonymous = IsNetworkConnected;

                PlanResponse planResponse = await DependencyService.Get<CRCCacheService>()
                    .GetOrFetchAsync<PlanResponse>(ServiceDescriptor.PLAN_MAGASIN, ViewModelCancellationToken, isRequestAnonymous);

                // A missing response, items or floors, or an empty list, yields null and ends the
                // load without changing StoreCategories.
                PlanFloor planFloor = planResponse?.Items?.FirstOrDefault()?.Floors?.FirstOrDefault();
                if (planFloor == null)
                {
                    // The no-data flag is raised only when offline and nothing was returned; the
                    // finally block still marks the load as done.
                    if (!IsNetworkConnected)
                        NoConnectionNoData = true;
                    return;
                }

                StoreCategories = planFloor.Categories;
            }
            finally
            {
                // Runs on every exit, including the early return and exceptions, so the loading
                // indicator is always cleared.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;
                });
            }
        }

        /// <summary>
        /// Go to the Magasin Plan.
        /// </summary>
        Task GoToPlan()
        {
            if (_planViewModel == null)
            {
                _planViewModel = new PlanViewModel();
            }

            // The reused view model is emptied so that it does not keep parameters set during an
            // earlier opening.
            _planViewModel.Parameters.Clear();
            SelectedCategorie = null;

            return NavigationService.PushModal(_planViewModel, true, false);
        }
        #endregion
    }
}
