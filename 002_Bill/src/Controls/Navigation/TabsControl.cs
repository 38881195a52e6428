/*
 * Builds a two-row grid: a header row that holds a title view and a thin indicator bar for each
 * item, each pair in its own column, and a content row that shows the selected item's view. Every
 * change to Items rebuilds all the headers and then keeps or resets the selection. SelectTab is
 * the only method that changes _selectedIndex, swaps the content and repaints the headers, whether
 * it is reached by a tap, a swipe or ChangeIndex.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    /// <summary>
    /// Tabs inside a screen: a header per item (its Title) over the selected item's view, with an
    /// indicator under the selected header. A tap on a header, SelectTab/ChangeIndex, or a swipe
    /// when IsChangeOnSwipeEnabled changes the tab; with CallOnAppearingOnTabSelection the
    /// selected view's view model is told it appears.
    /// </summary>
    public class TabsControl : Grid
    {
        /// <summary>
        /// The colour goes straight onto the header grid, so only the header row is painted with
        /// it.
        /// </summary>
        public static readonly BindableProperty TabsBackgroundColorProperty = BindableProperty.Create(nameof(TabsBackgroundColor), typeof(Color), typeof(TabsControl), Color.White,
            propertyChanged: (bindable, oldValue, newValue) => ((TabsControl)bindable)._headers.BackgroundColor = (Color)newValue);
        /// <summary>
        /// A new colour repaints the bar under the selected header at once.
        /// </summary>
        public static readonly BindableProperty IndicatorColorProperty = BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(TabsControl), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((TabsControl)bindable).ShowSelection());

        readonly Grid _headers = new Grid { ColumnSpacing = 0, RowSpacing = 0, HeightRequest = 48 };
        readonly ContentView _content = new ContentView();
        /// <summary>
        /// -1 means no tab is selected, and it stays -1 while Items is empty.
        /// </summary>
        int _selectedIndex = -1;

        public ObservableCollection<TabsControlItemView> Items { get; } = new ObservableCollection<TabsControlItemView>();

        public Color TabsBackgroundColor { get => (Color)GetValue(TabsBackgroundColorProperty); set => SetValue(TabsBackgroundColorProperty, value); }

        public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }

        public bool CallOnAppearingOnTabSelection { get; set; } = true;

        public bool IsChangeOnSwipeEnabled { get; set; } = true;

        public TabsControl()
        {
            RowSpacing = 0;
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition());
            Children.Add(_headers, 0, 0);
            Children.Add(_content, 0, 1);
            foreach (var direction in new[] { SwipeDirection.Left, SwipeDirection.Right })
            {
                var swipe = new SwipeGestureRecognizer { Direction = direction };
                swipe.Swiped += (sender, e) =>
                {
                    // A left swipe moves to the next tab and a right swipe to the previous one; at
                    // either end SelectTab ignores the out-of-range index.
                    if (IsChangeOnSwipeEnabled)
                        SelectTab(_selectedIndex + (e.Direction == SwipeDirection.Left ? 1 : -1));
                };
                _content.GestureRecognizers.Add(swipe);
            }
            Items.CollectionChanged += ItemsChanged;
        }

        public void SelectTab(int index)
        {
            // Out-of-range indexes and the tab already selected are ignored, so a second tap on
            // the same header does not call OnAppearing again.
            if (index < 0 || index >= Items.Count || index == _selectedIndex)
                return;
            _selectedIndex = index;
            _content.Content = Items[index].View;
            ShowSelection();
            // The view model is found through the view's BindingContext; a view with no context,
            // or with one that is not a ViewModelExtended, is skipped.
            if (CallOnAppearingOnTabSelection)
                (Items[index].View?.BindingContext as ViewModelExtended)?.OnAppearing();
        }

        public void ChangeIndex(int index) => SelectTab(index);

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in Items)
                SetInheritedBindingContext(item, BindingContext);
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change, whatever its action, rebuilds every header and indicator from the
            // current list.
            _headers.Children.Clear();
            _headers.ColumnDefinitions.Clear();
            foreach (var item in Items)
            {
                SetInheritedBindingContext(item, BindingContext);
                // Read before the column is added, so it is this item's zero-based column, and
                // each tap handler captures its own copy.
                var index = _headers.ColumnDefinitions.Count;
                _headers.ColumnDefinitions.Add(new ColumnDefinition());
                var header = new TabsControlItemHeaderView();
                header.SetBinding(TabsControlItemHeaderView.TitleProperty, new Binding(nameof(TabsControlItemView.Title), source: item));
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, a) => SelectTab(index);
                header.GestureRecognizers.Add(tap);
                _headers.Children.Add(header, index, 0);
                // The indicator shares the header's cell, sits at its bottom, and lets taps pass
                // through to the header.
                _headers.Children.Add(new BoxView { HeightRequest = 3, VerticalOptions = LayoutOptions.End, InputTransparent = true }, index, 0);
            }
            // A selection that no longer fits, or that was never made, falls back to the first
            // tab; setting -1 first keeps SelectTab from skipping index 0 as unchanged. Example:
            // index 2 is selected and the list shrinks to one item, so 2 >= 1 and tab 0 is
            // selected.
            if (_selectedIndex < 0 || _selectedIndex >= Items.Count)
            {
                _selectedIndex = -1;
                SelectTab(0);
            }
            else
                ShowSelection();
        }

        void ShowSelection()
        {
            // Headers and indicators are added in pairs, so the i-th of each belongs to column i.
            var headers = _headers.Children.OfType<TabsControlItemHeaderView>().ToList();
            var indicators = _headers.Children.OfType<BoxView>().ToList();
            for (var i = 0; i < headers.Count; i++)
            {
                headers[i].IsSelected = i == _selectedIndex;
                indicators[i].Color = i == _selectedIndex ? IndicatorColor : Color.Transparent;
            }
        }
    }
}
