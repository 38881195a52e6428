/*
 * Keeps a three-tab market header in step with a carousel: a header tap moves the carousel, and
 * carousel changes recolour the header and slide an indicator under the active tab. Carousel
 * positions count only visible Grid tabs, so header code maps between visible index and child
 * index. When the carousel's item list is replaced, the cell width is recomputed and the
 * previously shown page is found again by its view-model type. Header, indicator and cell width
 * are updated on the main thread after a list change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.UI.Marche.LaSelection;

namespace Bill.UI.Marche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarcheMainView : TabContentView
    {
        private double _cellWidth;
        /// <summary>
        /// Previous carousel list, kept so CalculNewPosition can find the page that was showing
        /// before the list changed.
        /// </summary>
        private List<ViewModelExtended> _lastItemsSource;

        public double CellWidth
        {
            get { return _cellWidth; }
            set
            {
                _cellWidth = value;
                // Raised so anything bound to the cell width is refreshed.
                OnPropertyChanged(nameof(CellWidth));
            }
        }

        public MarcheMainView()
        {
            InitializeComponent();
        }

        #region MarketTabClick
        void MarketTabClick(object sender, EventArgs args)
        {
            var visibleTabs = GridMenu.Children.Where(children => children is Grid && ((Grid)children).IsVisible).ToList();

            if (!visibleTabs.Any())
            {
                return;
            }

            // The tapped header's index among visible tabs is the carousel position, because
            // hidden tabs have no page.
            var selectedTab = visibleTabs.IndexOf((View)sender);

            marketTabCarousel.Position = selectedTab;

            ToggleIndicator();
        }

        void Handle_CarouselPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.ToString() == "Position")
            {
                var items = marketTabCarousel.ItemsSource.OfType<ViewModelExtended>().ToList();
                // Positions outside the current list (for example -1 while the list is being
                // swapped) are ignored.
                if (marketTabCarousel.Position < 0 || items.Count <= marketTabCarousel.Position) return;

                ToggleIndicator();
            }
            else if (e.PropertyName.ToString() == "ItemsSource")
            {
                var newItemsSource = marketTabCarousel.ItemsSource as List<ViewModelExtended>;

                // Screen width is shared equally, e.g. 360 / 3 items = 120; an empty list divides
                // by 1 and gives the full width.
                var newSize = App.ScreenWidth / (newItemsSource.Count == 0 ? 1 : newItemsSource.Count);
                // Must run before _lastItemsSource is overwritten below, since it reads the old
                // list.
                var newPosition = CalculNewPosition();

                Device.BeginInvokeOnMainThread(() =>
                {
                    CellWidth = newSize;
                    marketTabCarousel.Position = newPosition;
                    UpdateHeaderBackgroud(newPosition);
                    AnimateIndicatorToX(newSize * newPosition, false);
                });

                // Stored after the position was computed, ready for the next list change.
                _lastItemsSource = newItemsSource;
            }
        }

        /// <summary>
        /// Returns the index in the new list of the first item whose runtime type matches the item
        /// at the current position in the old list. Example: old [A,B,C] at position 1 and new
        /// [C,B] gives 1. With no old list, an out-of-range position or no match, it returns 0.
        /// </summary>
        private int CalculNewPosition()
        {
            var newPosition = 0;
            if(_lastItemsSource != null && _lastItemsSource.Count > marketTabCarousel.Position)
            {
                var lastView = _lastItemsSource[marketTabCarousel.Position];
                var newOrderingList = marketTabCarousel.ItemsSource as List<ViewModelExtended>;

                var matchingType = newOrderingList.Where(x => x.GetType() == lastView.GetType()).FirstOrDefault();

                if (matchingType != null)
                    newPosition = newOrderingList.IndexOf(matchingType);
            }
           
            return newPosition;
        }

        #endregion


        void ToggleIndicator()
        {
            var headerWidth = 0d;
            headerWidth = MarketTabIndicator.Width;

            UpdateHeaderBackgroud(marketTabCarousel.Position);

            // The step is the indicator's own width, e.g. width 120 at position 2 moves it to x =
            // 240.
            AnimateIndicatorToX(headerWidth * marketTabCarousel.Position);
        }

        void UpdateHeaderBackgroud(int position)
        {
            var colorNotSelected = (Color)Application.Current.Resources["ColorTabsNotSelected"];

            // The carousel position counts visible tabs only, so it is mapped to the header it shows.
            var visibleTabs = GridMenu.Children.Where(children => children is Grid && ((Grid)children).IsVisible).ToList();
            if (position >= 0 && position < visibleTabs.Count)
                position = GridMenu.Children.IndexOf(visibleTabs[position]);

            // Cases use the index among all GridMenu children, and any value other than 0, 1 or 2
            // leaves the colours unchanged.
            switch (position)
            {
                case 0:
                    marketTab1Background.BackgroundColor = Color.Black;
                    marketTab1.TextColor = Color.White;
                    marketTab2Background.BackgroundColor = colorNotSelected;
                    marketTab2.TextColor = Color.Black;
                    marketTab3Background.BackgroundColor = colorNotSelected;
                    marketTab3.TextColor = Color.Black;
                    break;
                case 1:
                    marketTab1Background.BackgroundColor = colorNotSelected;
                    marketTab1.TextColor = Color.Black;
                    marketTab2Background.BackgroundColor = Color.Black;
                    marketTab2.TextColor = Color.White;
                    marketTab3Background.BackgroundColor = colorNotSelected;
                    marketTab3.TextColor = Color.Black;
                    break;
                case 2:
                    marketTab1Background.BackgroundColor = colorNotSelected;
                    marketTab1.TextColor = Color.Black;
                    marketTab2Background.BackgroundColor = colorNotSelected;
                    marketTab2.TextColor = Color.Black;
                    marketTab3Background.BackgroundColor = Color.Black;
                    marketTab3.TextColor = Color.White;
                    break;
            }
        }
        void AnimateIndicatorToX(double x, bool immediate = false)
        {
            uint duration = 250;

            if (immediate)
            {
                duration = 0;
            }

            // Slides horizontally over 250 ms with CubicOut, or jumps when immediate, keeping the
            // current vertical offset.
            MarketTabIndicator.TranslateTo(x, MarketTabIndicator.TranslationY, duration, Easing.CubicOut);
        }
    }
}
