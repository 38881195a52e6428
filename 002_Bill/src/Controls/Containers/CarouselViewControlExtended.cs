/*
 * Extends the carousel so its indicator dots follow a three-way visibility mode and a page-count
 * range, and so a swipe can switch off pull-to-refresh in the containers around it. The base
 * ShowIndicators is hidden behind a member marked obsolete as an error, so only
 * RefreshIndicatorVisibility writes the base value. That refresh runs when ItemsSource changes or
 * when either page-count bound is set. The public swipe methods must be called in pairs, since
 * start disables the parent refresh and end enables it again.
 */
using System;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class CarouselViewControlExtended : CarouselViewControl
    {
        /// <summary>
        /// Chooses how RefreshIndicatorVisibility sets the base indicator flag: by page count,
        /// always on, or always off.
        /// </summary>
        public enum CarouselIndicatorsVisibility
        {
            OnlyIfNeeded,
            AlwayDisplayed,
            AlwaysHidden
        }

        /// <summary>Use Show IndicatorsVisibility instead</summary>
        [Obsolete("Use Show IndicatorsVisibility instead", true)]
        public new bool ShowIndicators
        {
            get => base.ShowIndicators;
            set => base.ShowIndicators = value;
        }

        /// <summary>
        /// The default of 1 hides indicators for a single page, because the count must be strictly
        /// greater than this value.
        /// </summary>
        private int _indicatorDisplayedMinPageCount = 1;

        public int IndicatorDisplayedMaxPageCount
        {
            get => _indicatorDisplayedMawPageCount;
            set
            {
                _indicatorDisplayedMawPageCount = value;
                RefreshIndicatorVisibility();
            }
        }
        /// <summary>
        /// Backing field for the upper bound, which is inclusive. With the defaults, 2 to 5 pages
        /// show indicators.
        /// </summary>
        private int _indicatorDisplayedMawPageCount = 5;

        public int IndicatorDisplayedMinPageCount
        {
            get => _indicatorDisplayedMinPageCount;
            set
            {
                _indicatorDisplayedMinPageCount = value;
                RefreshIndicatorVisibility();
            }
        }

        public CarouselIndicatorsVisibility IndicatorsVisibility
        {
            get => (CarouselIndicatorsVisibility)GetValue(IndicatorsVisibilityProperty);
            set => SetValue(IndicatorsVisibilityProperty, value);
        }

        public static readonly BindableProperty IndicatorsVisibilityProperty =
            BindableProperty.Create(nameof(IndicatorsVisibility), typeof(CarouselIndicatorsVisibility),
                typeof(CarouselViewControlExtended), CarouselIndicatorsVisibility.OnlyIfNeeded,
                BindingMode.TwoWay);
        
        public event EventHandler OnSwipingStarted;
        public event EventHandler OnSwipingEnded;

        /// <summary>
        /// Disables pull-to-refresh on the parent before notifying subscribers, so a horizontal
        /// swipe does not also start a refresh.
        /// </summary>
        public void InvokeOnSwipingStarted()
        {
            ManageParentPullToRefresh(false);
            OnSwipingStarted?.Invoke(this, EventArgs.Empty);
        }
        
        public void InvokeOnSwipingEnded()
        {
            ManageParentPullToRefresh(true);
            OnSwipingEnded?.Invoke(this, EventArgs.Empty);
        }

        private void ManageParentPullToRefresh(bool isEnabled)
        {
            // Each lookup climbs the parent chain. When no RefreshView or ListView is found, that
            // container is simply left alone.
            var refreshView = Tools.UI.UIHelper.GetContainingView<RefreshView>(this);
            var scrollView = Tools.UI.UIHelper.GetContainingView<ScrollView>(this);
            if (refreshView != null)
            {
                refreshView.IsEnabled = isEnabled;

            }
            // A ListView has its own pull-to-refresh switch, separate from IsEnabled, so it is
            // handled on its own.
            var listView = Tools.UI.UIHelper.GetContainingView<ListView>(this);
            if (listView != null)
            {
                listView.IsPullToRefreshEnabled = isEnabled;
            }
            
        }
        
        protected override void OnPropertyChanged(string propertyName = null)
        {
            // Exceptions from the refresh or from base handling are logged and swallowed, so a
            // failed notification never reaches the caller.
            try
            {
                if (propertyName == nameof(ItemsSource))
                {
                    RefreshIndicatorVisibility();
                    
                }

                base.OnPropertyChanged(propertyName);
            }
            catch (Exception e)
            {
                Core.Logger.WriteLog($"CarouselViewControlExtended - Error OnPropertyChanged: {e.Message}");
            }
        }

        private void RefreshIndicatorVisibility()
        {
            switch (IndicatorsVisibility)
            {
                // Example with min 1 and max 5: 1 page hides, 3 pages show, 6 pages hide. In this
                // mode a null ItemsSource matches no case, so the flag keeps its previous value.
                case CarouselIndicatorsVisibility.OnlyIfNeeded when this != null && ItemsSource != null:
                    base.ShowIndicators = (ItemsSource?.GetCount() > IndicatorDisplayedMinPageCount &&
                                      ItemsSource?.GetCount() <= IndicatorDisplayedMaxPageCount);
                    break;
                case CarouselIndicatorsVisibility.AlwayDisplayed:
                    base.ShowIndicators = true;
                    break;
                case CarouselIndicatorsVisibility.AlwaysHidden:
                    base.ShowIndicators = false;
                    break;
            }
        }
    }
}
