/*
 * A horizontally scrolling strip of labelled step cells with one cell highlighted, which rebuilds
 * itself whenever a new label list is assigned. Each label gets a private CarouselStepBinding that
 * holds its colours and a tap command, and all of them are kept in _reverseList in reverse order.
 * A tap goes through the binding back to the view, which moves the highlight, scrolls the tapped
 * cell to the centre and writes SelectedIndex, counted from the last label. The colour properties
 * are read only when a binding's selection state changes, so later colour changes do not repaint
 * cells already built.
 */
using Bill.Controls.CarouselStepControl;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls.CarouselStepControl
{
    public class CarouselStepView : CarouselScrollView
    {
        /// <summary>
        /// Only assigning a new list reference rebuilds the cells; adding to or removing from the
        /// bound list in place raises no change.
        /// </summary>
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create(
            "ItemsSource",
            typeof(List<string>),
            typeof(CarouselStepView),
            defaultValue: null,
            BindingMode.OneWay,
            null,
            propertyChanged: ItemSourceChanged);

        /// <summary>
        /// Written by the control as a position in the reversed list, so 0 means the last label is
        /// selected.
        /// </summary>
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create(
            "SelectedIndex",
            typeof(int),
            typeof(CarouselStepView),
            defaultValue: 0,
            BindingMode.TwoWay);

        public static BindableProperty CellWidthProperty = BindableProperty.Create(
            "CellWidth",
            typeof(double),
            typeof(CarouselStepView),
            defaultValue: 80d,
            BindingMode.OneWay);

        public static BindableProperty SelectedTextColorProperty = BindableProperty.Create(
            "SelectedTextColor",
            typeof(Color),
            typeof(CarouselStepView),
            defaultValue: Color.White,
            BindingMode.OneWay);

        /// <summary>
        /// The default is looked up in the application's resources when the class is first
        /// initialised, so that key must already be present.
        /// </summary>
        public static BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(
            "SelectedBackgroundColor",
            typeof(Color),
            typeof(CarouselStepView),
            defaultValue: (Color)Application.Current.Resources["ColorTormeliaAccentPressed"],
            BindingMode.OneWay);

        public static BindableProperty DefaultTextColorProperty = BindableProperty.Create(
            "DefaultTextColor",
            typeof(Color),
            typeof(CarouselStepView),
            defaultValue: (Color)Application.Current.Resources["ColorLightGrayLabel"],
            BindingMode.OneWay);

        public static BindableProperty DefaultBackgroundColorProperty = BindableProperty.Create(
            "DefaultBackgroundColor",
            typeof(Color),
            typeof(CarouselStepView),
            defaultValue: Color.Transparent,
            BindingMode.OneWay);

        /// <summary>
        /// Bindings in reverse label order, so index 0 is the last label; SelectedIndex indexes
        /// into this list.
        /// </summary>
        List<CarouselStepBinding> _reverseList;

        Grid gridContainer;

        public static void ItemSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CarouselStepView)bindable).BuildCarouselStep();
        }

        public List<string> ItemsSource
        {
            get { return (List<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public double CellWidth
        {
            get { return (double)GetValue(CellWidthProperty); }
            set { SetValue(CellWidthProperty, value); }
        }

        public Color SelectedTextColor
        {
            get { return (Color)GetValue(SelectedTextColorProperty); }
            set { SetValue(SelectedTextColorProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        public Color DefaultTextColor
        {
            get { return (Color)GetValue(DefaultTextColorProperty); }
            set { SetValue(DefaultTextColorProperty, value); }
        }

        public Color DefaultBackgroundColor
        {
            get { return (Color)GetValue(DefaultBackgroundColorProperty); }
            set { SetValue(DefaultBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Called while ItemsSource is still null, so BuildCarouselStep returns early and no cells
        /// are built until a list is assigned.
        /// </summary>
        public CarouselStepView() : base()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            Orientation = ScrollOrientation.Horizontal;

            BuildCarouselStep();
        }

        private void BuildCarouselStep()
        {
            gridContainer = new Grid();

            gridContainer.Children.Clear();
            gridContainer.ColumnDefinitions.Clear();
            _reverseList = new List<CarouselStepBinding>();

            // On a null or empty list this returns before Content is assigned, so no new grid is
            // shown.
            if (ItemsSource == null || !ItemsSource.Any())
            {
                return;
            }

            var itemsCount = ItemsSource.Count();

            gridContainer.ColumnSpacing = 14;
            // The width is sized so the first and last cells can be scrolled to the centre. With a
            // 360 page width, CellWidth 80 and 4 labels it is 360 + 94 × 3 = 642. The fixed
            // columns and the five gaps take 320 + 70 = 390, leaving 126 for each star column. 126
            // plus one 14 gap is 140, which is (360 − 80) / 2, exactly the margin needed to centre
            // a cell.
            gridContainer.WidthRequest = Application.Current.MainPage.Width +
                                         (gridContainer.ColumnSpacing + CellWidth) * (itemsCount - 1);

            ColumnDefinition startCol = new ColumnDefinition { Width = GridLength.Star };
            gridContainer.ColumnDefinitions.Add(startCol);

            for (int i = 0; i < itemsCount; i++)
            {
                // Only the last label starts selected, which matches SelectedIndex 0 in the
                // reversed list.
                var itemBinding = new CarouselStepBinding(i == (itemsCount - 1), ItemsSource[i], this);

                _reverseList.Add(itemBinding);

                ColumnDefinition cellCol = new ColumnDefinition { Width = CellWidth };
                gridContainer.ColumnDefinitions.Add(cellCol);

                var itemView = new CarouselStepItem();

                itemView.BindingContext = itemBinding;
                gridContainer.Children.Add(itemView);
                // Column 0 is the leading star column, so cell i goes in column i + 1 and is also
                // child i, the same order as ItemsSource.
                Grid.SetColumn(itemView, i + 1);
            }

            ColumnDefinition endCol = new ColumnDefinition { Width = GridLength.Star };
            gridContainer.ColumnDefinitions.Add(endCol);

            _reverseList.Reverse();
            SelectedIndex = 0;
            Content = gridContainer;

            // Posted to the main thread so the scroll runs after the new Content is in place,
            // bringing the initially selected last cell into the centre.
            Device.BeginInvokeOnMainThread(() => { this.ScrollToAsync(gridContainer.Children[itemsCount - 1], ScrollToPosition.Center, true);});
        }

        private void CellTapped(CarouselStepBinding tappedItem)
        {
            // Finds the grid child by matching labels, so if labels repeat, a tap scrolls to the
            // first cell with that text.
            var newIndex = ItemsSource.FindIndex(j => j == tappedItem.Label);

            _reverseList.Find(j => j.IsSelected).IsSelected = false;

            this.ScrollToAsync(gridContainer.Children[newIndex], ScrollToPosition.Center, true);

            _reverseList.Find(j => j == tappedItem).IsSelected = true;
            // Stored as a position in the reversed list: with 4 labels, tapping the first gives 3
            // and tapping the last gives 0.
            SelectedIndex = _reverseList.FindIndex(j => j == tappedItem);
        }

        class CarouselStepBinding : INotifyPropertyChanged
        {
            private readonly CarouselStepView _control;
            private bool _isSelected;

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// A new command is built on every read. It passes its parameter on to the owning view.
            /// </summary>
            public Command<CarouselStepBinding> TapCommand => new Command<CarouselStepBinding>(CellTapped);

            void CellTapped(CarouselStepBinding itemTapped)
            {
                _control.CellTapped(itemTapped);
            }

            public void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            public bool IsSelected
            {
                get => _isSelected;
                // The colour properties raise no change events of their own, so this setter raises
                // them after copying the control's current colours. When selected, the border
                // takes the selected background colour.
                set
                {
                    if (!value)
                    {
                        TextColor = _control.DefaultTextColor;
                        BorderColor = _control.DefaultTextColor;
                        BackgroundColor = _control.DefaultBackgroundColor;
                    }
                    else
                    {
                        TextColor = _control.SelectedTextColor;
                        BorderColor = _control.SelectedBackgroundColor;
                        BackgroundColor = _control.SelectedBackgroundColor;
                    }

                    OnPropertyChanged("TextColor");
                    OnPropertyChanged("BackgroundColor");
                    OnPropertyChanged("BorderColor");
                    _isSelected = value;
                }
            }

            public string Label { get; set; }
            public Color TextColor { get; set; }
            public Color BackgroundColor { get; set; }
            public Color BorderColor { get; set; }

            public CarouselStepBinding(bool isSelected, string label, CarouselStepView control)
            {
                // Must be assigned before IsSelected, because the IsSelected setter reads the
                // control's colours.
                _control = control;
                IsSelected = isSelected;
                Label = label;
            }
        }
    }
}
