/*
 * Shows a carousel of templated items with a row of dots below it, one dot per item, and marks the
 * dot for the carousel's current position. When ItemsSource changes, a new list of
 * CarouselIndicatorPoint objects is built, and then each point's IsCurrent is set from
 * CarouselControl.Position. The same marking step runs again whenever
 * CarouselViewControlPositionChanged is raised. Each point reports its own IsCurrent changes, so a
 * dot's look can follow it without the list being rebuilt.
 */
using System.Collections;
using Xamarin.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Bill.Controls.Containers
{
    public partial class CarouselCustomized : Grid
    {
        /// <summary>
        /// With 10 items there are ten dots; with 11 the dot row is hidden.
        /// </summary>
        private const int MaxIndicators = 10;

        #region BINDABLE PROPERTIES 
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate),
                            typeof(DataTemplate),
                            typeof(CarouselCustomized),
                            default(DataTemplate), BindingMode.TwoWay);

        public static readonly BindableProperty ItemsSourceProperty =
             BindableProperty.Create(nameof(ItemsSource),
                 typeof(IList),
                 typeof(CarouselCustomized),
                 new List<object>(),
                 BindingMode.TwoWay,
                 propertyChanged: ItemsSourcePropertyChanged);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position),
                            typeof(int),
                            typeof(CarouselCustomized),
                            default(int), BindingMode.TwoWay);
        #endregion

        #region PROPERTIES 
        private List<CarouselIndicatorPoint> _indicatorsPoints = new List<CarouselIndicatorPoint>();
        /// <summary>
        /// The list is replaced rather than edited, and the setter raises a change notification so
        /// anything bound to IndicatorPoints picks up the new list; adding to the existing list
        /// would raise nothing.
        /// </summary>
        public List<CarouselIndicatorPoint> IndicatorPoints
        {
            get => _indicatorsPoints;
            set
            {
                _indicatorsPoints = value;
                OnPropertyChanged();
            }
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
        #endregion

        #region METHODS 

        public CarouselCustomized()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilding must come before marking, since marking walks whatever list IndicatorPoints
        /// holds at that moment.
        /// </summary>
        private static void ItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (CarouselCustomized)bindable;
            carousel.UpdateIndicators();
            carousel.UpdateSelectedIndicator();
        }

        /// <summary>
        /// The handler never checks e, so it recomputes every dot for any property name it
        /// receives, not only position changes.
        /// </summary>
        private void CarouselViewControlPositionChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateSelectedIndicator();
        }

        private void UpdateIndicators()
        {
            // Above ten items the dot row is hidden and IndicatorPoints is emptied; otherwise the
            // row is shown again. A null ItemsSource is treated as an empty list.
            var count = ItemsSource?.Count ?? 0;
            StackLayoutIndicators.IsVisible = count <= MaxIndicators;
            if (count > MaxIndicators)
            {
                IndicatorPoints = new List<CarouselIndicatorPoint>();
                return;
            }

            var list = new List<CarouselIndicatorPoint>();
            for (int i = 0; i < count; i++)
            {
                list.Add(new CarouselIndicatorPoint());
            }

            IndicatorPoints = list;
        }

        /// <summary>
        /// Dot i is current only when i equals CarouselControl.Position: with three items and
        /// position 1, the flags become false, true, false. A position outside 0..count-1 leaves
        /// every dot off, and an empty list, including the over-ten case, does nothing.
        /// </summary>
        private void UpdateSelectedIndicator()
        {
            int indexPoint = 0;
            IndicatorPoints.ForEach((indicatorPoint) =>
            {
                indicatorPoint.IsCurrent = indexPoint == CarouselControl.Position;
                indexPoint++;
            });
        }
        #endregion
    }

    #region INDICATOR CLASS  
    public class CarouselIndicatorPoint : INotifyPropertyChanged
    {
        private bool _isCurrent;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsCurrent
        {
            get => _isCurrent;
            set
            {
                // Notifies on every set, even when the value is unchanged, so each marking pass
                // raises one notification per dot.
                _isCurrent = value;
                OnPropertyChanged();
            }
        }
    }
    #endregion 
}
