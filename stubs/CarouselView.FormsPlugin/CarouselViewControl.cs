// Stand-in for CarouselView.FormsPlugin's CarouselViewControl: a Forms view that shows the page at Position (an item that is a View, or the item through ItemTemplate); swiping is the host's part.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CarouselViewControl), null,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged((IList)o, (IList)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).Refresh(true));
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).Refresh(false));
        /// <summary>
        /// Orientation, IsSwipeEnabled, InterPageSpacing, AnimateTransition and the indicator
        /// properties are only stored in this stub and nothing reads them, whereas the plugin uses
        /// them for the swipe direction, whether swiping and animated moves happen, the gap between
        /// pages and the page dots.
        /// </summary>
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal);
        public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(CarouselViewControl), true);
        public static readonly BindableProperty InterPageSpacingProperty = BindableProperty.Create(nameof(InterPageSpacing), typeof(int), typeof(CarouselViewControl), 0);
        public static readonly BindableProperty AnimateTransitionProperty = BindableProperty.Create(nameof(AnimateTransition), typeof(bool), typeof(CarouselViewControl), true);
        public static readonly BindableProperty ShowIndicatorsProperty = BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);
        public static readonly BindableProperty IndicatorsTintColorProperty = BindableProperty.Create(nameof(IndicatorsTintColor), typeof(Color), typeof(CarouselViewControl), Color.Silver);
        public static readonly BindableProperty CurrentPageIndicatorTintColorProperty = BindableProperty.Create(nameof(CurrentPageIndicatorTintColor), typeof(Color), typeof(CarouselViewControl), Color.Gray);

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public CarouselViewOrientation Orientation { get => (CarouselViewOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public bool IsSwipeEnabled { get => (bool)GetValue(IsSwipeEnabledProperty); set => SetValue(IsSwipeEnabledProperty, value); }
        public int InterPageSpacing { get => (int)GetValue(InterPageSpacingProperty); set => SetValue(InterPageSpacingProperty, value); }
        public bool AnimateTransition { get => (bool)GetValue(AnimateTransitionProperty); set => SetValue(AnimateTransitionProperty, value); }
        public bool ShowIndicators { get => (bool)GetValue(ShowIndicatorsProperty); set => SetValue(ShowIndicatorsProperty, value); }
        public Color IndicatorsTintColor { get => (Color)GetValue(IndicatorsTintColorProperty); set => SetValue(IndicatorsTintColorProperty, value); }
        public Color CurrentPageIndicatorTintColor { get => (Color)GetValue(CurrentPageIndicatorTintColorProperty); set => SetValue(CurrentPageIndicatorTintColorProperty, value); }

        // Pages built from the current items, so a page keeps its state when swiped back to.
        readonly Dictionary<object, View> _pages = new Dictionary<object, View>();

        void OnItemsSourceChanged(IList oldItems, IList newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotifier)
                oldNotifier.CollectionChanged -= OnItemsChanged;
            if (newItems is INotifyCollectionChanged newNotifier)
                newNotifier.CollectionChanged += OnItemsChanged;
            Refresh(true);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh(true);

        /// <summary>
        /// Keeps Position inside the items (the last page when the list shrank below it), then shows
        /// the page at Position. Without items Position is left as bound, so a position bound before
        /// its items survives.
        /// </summary>
        void Refresh(bool itemsChanged)
        {
            if (itemsChanged)
                _pages.Clear();
            var count = ItemsSource?.Count ?? 0;
            var position = count == 0 ? Position : System.Math.Clamp(Position, 0, count - 1);
            if (position != Position)
            {
                Position = position;
                return;
            }
            Content = count == 0 ? null : PageAt(position);
        }

        View PageAt(int position)
        {
            var item = ItemsSource[position];
            if (item is View view)
                return view;
            if (item == null)
                return null;
            if (!_pages.TryGetValue(item, out var page))
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template?.CreateContent();
                page = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item.ToString() };
                page.BindingContext = item;
                _pages[item] = page;
            }
            return page;
        }
    }

    public static class EnumerableExtensions
    {
        public static int GetCount(this IEnumerable source)
        {
            if (source is ICollection collection)
                return collection.Count;
            var count = 0;
            foreach (var _ in source)
                count++;
            return count;
        }
    }
}
