/*
 * Drives a budget dashboard screen. It loads spending categories from one HTTP service and shows
 * them as a list and a pie chart for the chosen period. The user can filter by characteristic and
 * drill into child lines, whose own children are fetched on demand. OnAppearingAsync loads only
 * when the network is up and the onboarding has been accepted; Validate records that acceptance.
 * BudgetLines is the shared state: setting it wires parents and lazy loaders, and period changes,
 * filter taps and selections rebuild the chart from it. Restoring a selection after a reload can
 * wait in _nextActionWhenListLoaded until the view sets IsListPopulating to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Models.Services;
using Bill.Services.Http;
using Bill.Tools.Framework;
using Microcharts;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Bill.Models.Compte.BudgetDashboard;
using Bill.Services;
using Bill.UI.Divers;
using Bill.Services.Statistics;
using static Bill.Services.NorlavexService;
using Bill.UI.CGU;
using Bill.Extensions;
using Entry = Microcharts.Entry;

namespace Bill.UI.Compte.Budget
{
    public class BudgetDashboardViewModel : ViewModelExtended
    {
        /// <summary>
        /// Cache key whose non-empty value means the onboarding was accepted; Validate writes it
        /// and OnAppearingAsync reads it.
        /// </summary>
        internal const string IsDoneTutoKey = "IsDoneDashboardTuto";
        /// <summary>
        /// Filter sent with API calls. It starts as a filter with Id 0 and becomes null when the
        /// user taps the selected filter again to clear it.
        /// </summary>
        private BudgetFilter _currentFilter;
        private int _selectedPeriodIndex;
        private bool _isLoadingTransition;
        /// <summary>
        /// Starts true, so a deferred action is held until the view first reports that the list has
        /// finished populating.
        /// </summary>
        private bool _isListPopulating = true;
        private List<Entry> _pieChartDataList;
        private List<BudgetData> _budgetLines;
        private List<BudgetFilter> _filterList;
        private Dictionary<object, string> _dateList;
        private bool _isOnBoardingVisible;
        private bool _isEmptyModeVisible;
        private bool _isCheck;
        private BudgetData _selectedBudgetLine;
        /// <summary>
        /// One-shot callback that runs when IsListPopulating turns false. RestoreListSelection uses
        /// it to select a child line only after its parent has been expanded.
        /// </summary>
        private Action _nextActionWhenListLoaded;
        private bool _noData;
        private bool _isListWaiting;

        public Command CheckCommand => new Command(Check);

        public Command GoToWebCGUCommand => new Command(GoToWebCGU);

        public Command ValidateCommand { get; }

        public Command ShowTutoCommand => new Command(ShowTuto);

        /// <summary>
        /// The task is not awaited; FilterTapped restores its own state when the response is null.
        /// </summary>
        public Command<BudgetFilter> FilterTappedCommand => new Command<BudgetFilter>((BudgetFilter filterTapped) =>
        {
            FilterTapped(filterTapped).FireAndForget();
        });

        public bool IsLoadingTransition
        {
            get { return _isLoadingTransition; }
            set { Set(() => IsLoadingTransition, ref _isLoadingTransition, value); }
        }

        public List<Entry> PieChartDataList
        {
            get { return _pieChartDataList; }
            set { Set(() => PieChartDataList, ref _pieChartDataList, value); }
        }

        public List<BudgetData> BudgetLines
        {
            get { return _budgetLines; }
            set
            {
                // Set returns true only when the reference changed, so reassigning the same list
                // does not rewire parents and loaders. A null list is skipped because the wiring
                // enumerates it.
                if (Set(() => BudgetLines, ref _budgetLines, value))
                {
                    if (BudgetLines != null)
                    {
                        AttachLastLevelLazyLoading();
                    }
                }
            }
        }

        public List<BudgetFilter> FilterList
        {
            get { return _filterList; }
            set { Set(() => FilterList, ref _filterList, value); }
        }

        public Dictionary<object, string> DateList
        {
            get { return _dateList; }
            set { Set(() => DateList, ref _dateList, value); }
        }

        public bool IsOnBoardingVisible
        {
            get { return _isOnBoardingVisible; }
            set
            {
                Set(() => IsOnBoardingVisible, ref _isOnBoardingVisible, value);
                // IsDashboardReady is computed from this flag and IsEmptyModeVisible, so both
                // setters raise its change by hand.
                RaisePropertyChanged("IsDashboardReady");
            }
        }

        public bool IsEmptyModeVisible
        {
            get { return _isEmptyModeVisible; }
            private set
            {
                Set(() => IsEmptyModeVisible, ref _isEmptyModeVisible, value);
                RaisePropertyChanged("IsDashboardReady");
            }
        }

        public bool NoData
        {
            get { return _noData; }
            set { Set(() => NoData, ref _noData, value); }
        }

        public bool IsCheck
        {
            get { return _isCheck; }
            set { Set(() => IsCheck, ref _isCheck, value); }
        }

        public bool IsListWaiting
        {
            get { return _isListWaiting; }
            set { Set(() => IsListWaiting, ref _isListWaiting, value); }
        }

        public bool IsDashboardReady => !IsOnBoardingVisible && !IsEmptyModeVisible;

        public bool IsListPopulating
        {
            get { return _isListPopulating; }
            set
            {
                // Raises no notification; the field only acts as a trigger. When set to false, the
                // pending action runs once and is cleared, so a later false does not repeat it.
                _isListPopulating = value;

                if (!value)
                {
                    _nextActionWhenListLoaded?.Invoke();
                    _nextActionWhenListLoaded = null;
                }
            }
        }

        public int SelectedPeriodIndex
        {
            get { return _selectedPeriodIndex; }
            set
            {
                // Only a real change of index refreshes the lines; picking the same period does
                // nothing.
                if (Set(() => SelectedPeriodIndex, ref _selectedPeriodIndex, value))
                {
                    SelectedPeriodChanged();
                }
            }
        }

        public BudgetData SelectedBudgetLine
        {
            get { return _selectedBudgetLine; }
            set
            {
                // Unlike SetSelectedBudgetLine, this path skips the expandability check and always
                // redraws the chart.
                if (Set(() => SelectedBudgetLine, ref _selectedBudgetLine, value))
                {
                    UpdateSelection(true);
                }
            }
        }

        /// <summary>
        /// A non-null line is taken only if CanHaveChildren and IsExpandable are both true;
        /// otherwise the call returns and the selection is unchanged. Null clears the selection.
        /// Passing updatePieChart false lets RestoreListSelection hold off the redraw.
        /// </summary>
        public void SetSelectedBudgetLine(BudgetData budgetDataToSelect, bool updatePieChart = true)
        {
            if (budgetDataToSelect != null
                && (!budgetDataToSelect.CanHaveChildren
                    || !budgetDataToSelect.IsExpandable))
                return;

            // Writes the field directly, which bypasses the property's side effects.
            // UpdateSelection runs even when the value did not change.
            Set(() => SelectedBudgetLine, ref _selectedBudgetLine, budgetDataToSelect);

            UpdateSelection(updatePieChart);
        }

        private void UpdateSelection(bool updatePieChart = true)
        {
            // Flat list of every child line; lines with null ChildBudgetLines contribute nothing.
            var allChildrenLines = BudgetLines
                .SelectMany(BudgetLine => BudgetLine.ChildBudgetLines ?? new List<BudgetData>()).ToList();

            // With no selection or a top-level selection, lines at both levels are flagged by
            // equality with it, so a null selection clears every flag. A child selection re-flags
            // only the child lines and leaves the top-level flags as they were.
            if (SelectedBudgetLine?.Parent == null)
            {
                BudgetLines.Union(allChildrenLines).ToList()
                    .ForEach(budgetLine => budgetLine.IsSelected = budgetLine == SelectedBudgetLine);
            }
            else
            {
                allChildrenLines.ForEach(budgetLine => budgetLine.IsSelected = budgetLine == SelectedBudgetLine);
            }

            if (updatePieChart)
            {
                UpdatePieChart();
            }
        }

        public BudgetDashboardViewModel() : base(StatisticsInfo.Modules.None, TrackView.None)
        {
            _currentFilter = new BudgetFilter { Id = 0 };
            // ValidateCommand is enabled only while IsCheck is true; Check calls ChangeCanExecute
            // after each toggle.
            ValidateCommand = new Command(Validate, IsValid);
        }

        /// <summary>
        /// The checks run in order: lines already loaded, no network, then onboarding not yet
        /// accepted unless IsMc18. The fetch runs only when all three pass. Each early exit sets
        /// its UI flag on the UI thread.
        /// </summary>
        public override Task OnAppearingAsync()
        {
            if (BudgetLines != null)
            {
                return Task.CompletedTask;
            }

            if (!IsNetworkConnected)
            {
                Bill.Tools.Framework.ThreadHelper.InvokeOnUIThread(() =>
                {
                    NoConnectionNoData = true;
                });

                return Task.CompletedTask;
            }

            // The cache value is only tested for emptiness; Validate stores the text of true.
            if (string.IsNullOrEmpty(CacheService.Current.GetStringValueIfExist(IsDoneTutoKey)) && !App.AppContext.IsMc18)
            {
                Bill.Tools.Framework.ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsOnBoardingVisible = true;
                });

                return Task.CompletedTask;
            }

            return LoadData();
        }

        private async Task LoadData()
        {
            IsLoaded = false;
            IsLoading = true;

            var dashboardData = await CallApi();
            // If the call returns null, the loading ends with nothing loaded, so the next
            // appearance loads again.
            if (dashboardData == null) { IsLoading = false; return; }

            // A response without top-level lines switches to empty mode and leaves DateList,
            // FilterList and the chart untouched.
            if (dashboardData.Data?.ChildBudgetLines == null)
            {
                IsEmptyModeVisible = true;
            }
            else
            {
                //Configuration
                DateList = ToBudgetDateDictionary(dashboardData.Data.Configuration.Index);
                // The Select runs only for its side effect. ToList forces every characteristic's
                // Picture to be set to its InactivePicture before the list is shown with no filter
                // selected.
                dashboardData.Data.Configuration.ListeCaracteristique
                    .Select(x => x.Picture = x.InactivePicture).ToList();
                FilterList = dashboardData.Data.Configuration.ListeCaracteristique;

                //Content
                BudgetLines = dashboardData.Data.ChildBudgetLines;
                // Assigning BudgetLines has already attached the loaders. With no selection, the
                // chart shows the top-level percentages for SelectedPeriodIndex.
                UpdatePieChart();
            }

            IsLoading = false;
            IsLoaded = true;
        }

        #region Select filter

        /// <summary>
        /// Ignored while a top-level request is running, because BudgetLines is about to be
        /// replaced then.
        /// </summary>
        private void SelectedPeriodChanged()
        {
            if (IsListWaiting)
            {
                return;
            }

            var level = GetLevelFromSelectedBudgetLine();
            var parentId = 0;

            if (level > 0)
            {
                parentId = SelectedBudgetLine.Id;
            }

            // Clone gives a new reference, so Set sees a change, the list refreshes and the wiring
            // is reattached. The level and Id are captured first so RestoreListSelection can find
            // the matching line by Id.
            BudgetLines = BudgetLines.Clone();
            SetMonthIndex();
            RestoreListSelection(level, parentId);
        }

        /// <summary>
        /// Tapping another filter selects it; tapping the current one clears it. For example, with
        /// A current, a tap on A sets _currentFilter to null, and the request is sent with no
        /// IdFilter.
        /// </summary>
        private async Task FilterTapped(BudgetFilter filterTapped)
        {
            IsLoadingTransition = true;
            var previousFilter = _currentFilter;
            // Saved before the current filter is deselected, so a failed call can put the display
            // back.
            var previousFilterSelected = previousFilter?.IsSelected == true;

            if (_currentFilter != null)
            {
                _currentFilter.IsSelected = false;
            }

            if (_currentFilter != filterTapped)
            {
                filterTapped.IsSelected = true;
                _currentFilter = filterTapped;
            }
            else
            {
                _currentFilter = null;
            }

            // No parentCategoryId is passed, so this is a top-level request and IsListWaiting
            // stays true while it runs.
            var budgetDataResponse = await CallApi(currentFilterId: _currentFilter?.Id);
            // On a null response the filter shown goes back to the one of the data still displayed.
            if (budgetDataResponse == null)
            {
                filterTapped.IsSelected = false;
                if (previousFilterSelected) previousFilter.IsSelected = true;
                _currentFilter = previousFilter;
                IsLoadingTransition = false;
                return;
            }

            var level = GetLevelFromSelectedBudgetLine();
            var parentId = 0;

            if (level > 0)
            {
                parentId = SelectedBudgetLine.Id;
            }

            // Replacing BudgetLines rewires parents and loaders before the month index and the
            // selection are restored.
            BudgetLines = budgetDataResponse.Data.ChildBudgetLines;
            SetMonthIndex();
            RestoreListSelection(level, parentId);

            IsLoadingTransition = false;
        }

        /// <summary>
        /// Re-selects in the new BudgetLines, by Id, the line that was selected at the given level:
        /// 0 for none, 1 for top level, 2 for a child line.
        /// </summary>
        private void RestoreListSelection(int currentLevelSelected, int selectedBudgetLineId)
        {
            switch (currentLevelSelected)
            {
                case 0:
                    UpdatePieChart();
                    break;
                case 1:
                    var budgetLineToSelect = BudgetLines.FirstOrDefault(budgetLine => budgetLine.Id == selectedBudgetLineId);
                    // A line that is missing from the new data or has no data clears the
                    // selection, which unflags every line and redraws the top-level chart.
                    if (budgetLineToSelect != null && budgetLineToSelect.HasData)
                    {
                        SetSelectedBudgetLine(budgetLineToSelect);
                    }
                    else
                    {
                        SetSelectedBudgetLine(null);
                    }
                    break;
                case 2:
                    // Level 2 means the selected line had a Parent, so it is searched among the
                    // children of every top-level line.
                    var selected3rdLevelBudgetLine = BudgetLines
                        .SelectMany(budgetLine => budgetLine.ChildBudgetLines ?? new List<BudgetData>())
                        .FirstOrDefault(budgetLine => budgetLine.Id == selectedBudgetLineId);

                    if (selected3rdLevelBudgetLine != null)
                    {
                        // The parent is the top-level line whose Children contains the found line;
                        // its HasData decides whether the selection can be restored.
                        var parent2ndLevelLineToSelect =
                            BudgetLines.FirstOrDefault(parentBudgetLine => parentBudgetLine.Children.Contains(selected3rdLevelBudgetLine));

                        if (parent2ndLevelLineToSelect != null && parent2ndLevelLineToSelect.HasData)
                        {
                            var parent1stLevelLine = BudgetLines.FirstOrDefault(parentBudgetLine => parentBudgetLine.Children.Contains(selected3rdLevelBudgetLine));
                            // Selects a top-level line without redrawing the chart; the child's
                            // own selection waits until the view sets IsListPopulating to false.
                            SetSelectedBudgetLine(parent1stLevelLine, false);

                            _nextActionWhenListLoaded = () =>
                            {
                                // When the child has data, its Children is cleared and it is
                                // selected without a redraw. Otherwise the parent is selected and
                                // the chart redraws.
                                if (selected3rdLevelBudgetLine.HasData)
                                {
                                    selected3rdLevelBudgetLine.Children = null;
                                    SetSelectedBudgetLine(selected3rdLevelBudgetLine, false);
                                }
                                else
                                {
                                    SetSelectedBudgetLine(parent2ndLevelLineToSelect);
                                }
                            };
                        }
                        else
                        {
                            // A missing or empty parent clears the selection. If the line itself
                            // is not found, the old SelectedBudgetLine is left as it is.
                            SetSelectedBudgetLine(null);
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Charts

        /// <summary>
        /// Runs on the UI thread. With no selection the chart shows the top-level lines; with a
        /// selection that has ChildBudgetLines it shows those children. A selection without
        /// ChildBudgetLines keeps the previous entries.
        /// </summary>
        private void UpdatePieChart()
        {
            Bill.Tools.Framework.ThreadHelper.InvokeOnUIThread(() =>
            {
                if (SelectedBudgetLine == null)
                {
                    PieChartDataList = ToDataEntryList(BudgetLines, SelectedPeriodIndex);
                }
                else if (SelectedBudgetLine.ChildBudgetLines != null)
                {
                    PieChartDataList = ToDataEntryList(SelectedBudgetLine.ChildBudgetLines, SelectedPeriodIndex);
                }

                // The sum is also 0 for an empty list. In either case a single grey entry of 100
                // fills the whole chart.
                NoData = PieChartDataList.Sum(chartData => chartData.Value) == 0;

                if (NoData)
                {
                    PieChartDataList = new List<Entry>
                    {
                        new Entry(100) { Color = ((Color) Application.Current.Resources["ColorLightGrey"]).ToSKColor() }
                    };
                }
            });
        }

        /// <summary>
        /// Gives every child line a Parent link, which GetLevelFromSelectedBudgetLine and
        /// UpdateSelection use. Each child also gets a loader that fetches its own children with
        /// the current filter. The loaded lines get CanHaveChildren false, so SetSelectedBudgetLine
        /// refuses them, and they take the current period index.
        /// </summary>
        private void AttachLastLevelLazyLoading()
        {
            foreach (var budgetLine in BudgetLines)
            {
                foreach (var childCategory in budgetLine.ChildBudgetLines ?? new List<BudgetData>())
                {
                    childCategory.Parent = budgetLine;
                    childCategory.LoadChildrenAction = async () =>
                    {
                        Bill.Tools.Framework.ThreadHelper.InvokeOnUIThread(() => { IsLoadingTransition = true; });

                        // The parent Id makes this a sub-category request, so IsListWaiting is not
                        // raised. On a null response the loader stops and Children is left
                        // unchanged.
                        var subBudgetLinesResponse = await CallApi(parentCategoryId: childCategory.Id, currentFilterId: _currentFilter?.Id);
                        if (subBudgetLinesResponse == null)
                        {
                            Bill.Tools.Framework.ThreadHelper.InvokeOnUIThread(() => { IsLoadingTransition = false; });
                            return;
                        }

                        childCategory.Children = subBudgetLinesResponse?.Data?.ChildBudgetLines;

                        if (childCategory.Children != null)
                        {
                            childCategory.Children.ToList().ForEach(subChildBudgetLine =>
                            {
                                subChildBudgetLine.CanHaveChildren = false;
                                ((BudgetData) subChildBudgetLine).CurrentMonthIndex = SelectedPeriodIndex;
                            });
                        }
                        UpdatePieChart();

                        Bill.Tools.Framework.ThreadHelper.InvokeOnUIThread(() => { IsLoadingTransition = false; });
                    };
                }
            }
        }

        #endregion

        #region Tools

        /// <summary>
        /// Posts one request to the MON_COMPTE_RECUPERER_ACHAT service; an absent Id leaves its
        /// payload field at its default. IsListWaiting is raised only for top-level requests, but
        /// the finally block clears it after every call, sub-category ones included. Exceptions are
        /// not caught and reach the caller.
        /// </summary>
        private async Task<GenericResponse<BudgetDashboardResponse>> CallApi(int? parentCategoryId = null, int? currentFilterId = null)
        {
            try
            {
                if (!parentCategoryId.HasValue)
                {
                    IsListWaiting = true;
                }

                CreateNewCancellationToken();

                var budgetDashboardPayload = new BudgetDashbordPayload();

                if (parentCategoryId.HasValue)
                {
                    budgetDashboardPayload.ParentCategoryId = parentCategoryId.Value;
                }

                if (currentFilterId.HasValue)
                {
                    budgetDashboardPayload.IdFilter = currentFilterId.Value;
                }

                return await DependencyService.Get<HttpService>().Post<GenericResponse<BudgetDashboardResponse>>(
                    ServiceDescriptor.MON_COMPTE_RECUPERER_ACHAT,
                    budgetDashboardPayload, cancellationToken: ViewModelCancellationToken);
            }
            finally
            {
                IsListWaiting = false;
            }
        }

        /// <summary>
        /// Returns 0 for no selection, 1 for a line without a Parent (top level), and 2 for a line
        /// that has one (a child wired by AttachLastLevelLazyLoading).
        /// </summary>
        private int GetLevelFromSelectedBudgetLine()
        {
            if (SelectedBudgetLine == null)
                return 0;

            if (SelectedBudgetLine.Parent == null)
                return 1;

            return 2;
        }

        /// <summary>
        /// Keys are positions boxed as object, so a key matches the index used in
        /// PercentageMonthValues. For example, ["A","B"] gives {0:"A", 1:"B"}.
        /// </summary>
        private static Dictionary<object, string> ToBudgetDateDictionary(List<string> value)
        {
            var monthList = new Dictionary<object, string>();

            for (var i = 0; i < value.Count; i++)
            {
                monthList.Add(i, value[i]);
            }

            return monthList;
        }

        /// <summary>
        /// Builds one entry per line, in list order, sized by that line's percentage for the period
        /// and colored by parsing its Color string. The index must lie within
        /// PercentageMonthValues, or indexing throws.
        /// </summary>
        private static List<Entry> ToDataEntryList(List<BudgetData> value, int selectedPeriodIndex)
        {
            var resultList = new List<Entry>();

            foreach (var budgetData in value)
            {
                var newEntry = new Entry((float) budgetData.PercentageMonthValues[selectedPeriodIndex])
                {
                    Color = SKColor.Parse(budgetData.Color)
                };

                resultList.Add(newEntry);
            }

            return resultList;
        }

        /// <summary>
        /// Pushes the selected period into the top-level lines and their ChildBudgetLines, so each
        /// one shows that month's value.
        /// </summary>
        private void SetMonthIndex()
        {
            BudgetLines.ForEach(budgetLine =>
            {
                budgetLine.CurrentMonthIndex = SelectedPeriodIndex;

                if (budgetLine.Children.Any())
                {
                    budgetLine.ChildBudgetLines.ForEach(children =>
                    {
                        children.CurrentMonthIndex = SelectedPeriodIndex;
                    });
                }
            });
        }

        #endregion

        #region Commands

        /// <summary>
        /// Toggles acceptance and refreshes ValidateCommand so that it follows IsCheck.
        /// </summary>
        private void Check()
        {
            IsCheck = !IsCheck;
            ValidateCommand.ChangeCanExecute();
        }

        private bool IsValid()
        {
            return IsCheck;
        }

        /// <summary>
        /// The flag is stored before OnAppearing is called, so the cache check in OnAppearingAsync
        /// no longer shows the onboarding.
        /// </summary>
        private void Validate()
        {
            CacheService.Current.AddValueString(IsDoneTutoKey, true.ToString());
            IsOnBoardingVisible = false;

            OnAppearing();
        }

        private void GoToWebCGU()
        {
            NavigationService.PushModal<TermsAndCondtionsViewModel>();
        }

        private void ShowTuto()
        {
            var vm = new TutoHtmlLabelModalViewModel();
            vm.AddParameter("case", TutoHtmlLabelModalViewModel.ShowCase.Dashboard.ToString());
            NavigationService.PushModal(vm);
        }

        #endregion
    }
}
