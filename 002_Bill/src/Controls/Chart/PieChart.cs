/*
 * A Grid that stacks three ChartView layers, two data donuts and a grey loading donut, and
 * cross-fades between them. Setting ItemsSource starts UpdatePieChart without awaiting it; the
 * update draws a new DonutChart into whichever data layer is empty and fades the other out, so old
 * and new data overlap during the change. IsLoading drives ExecuteAnimation, which swaps the
 * loading donut with the first data layer and starts a rotation. _updateVersion lets a newer
 * update take over from one still mid-fade.
 */
using Bill.Tools.Framework;
using Microcharts;
using Microcharts.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using SkiaSharp;
using System.Linq;
using Entry = Microcharts.Entry;

namespace Bill.Controls.Chart
{
    public class PieChart : Grid
    {
        /// <summary>
        /// Used for both legs of the data cross-fade and for the loading swap.
        /// </summary>
        private const uint FadingTransitionMilliseconds = 500;

        private readonly Easing animationEasing = Easing.SinInOut;
        private ChartView _dataOneChart;
        private ChartView _dataTwoChart;
        private ChartView _loadingChart;

        /// <summary>
        /// Set while a rotation is running so repeated loading starts do not stack rotations.
        /// </summary>
        private bool isInRotationAnimation; // For now optimize two times

        /// <summary>
        /// Each update captures its own number; after each await a mismatch means a newer update
        /// has started.
        /// </summary>
        private int _updateVersion;

        public static Xamarin.Forms.BindableProperty ItemsSourceProperty =
            Xamarin.Forms.BindableProperty.Create(nameof(ItemsSource), typeof(List<Entry>), typeof(PieChart), null,
                BindingMode.TwoWay, propertyChanged: ItemSourceChanged);


        public static void ItemSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chart = (PieChart) bindable;

            // The update is not awaited, so the setter returns before any fade finishes.
            Bill.Tools.Framework.TaskExtensions.FireAndForget(chart.UpdatePieChart());
        }

        /// <summary>
        ///     The value entry to show
        /// </summary>
        public List<Entry> ItemsSource
        {
            get => (List<Entry>) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }


        public static Xamarin.Forms.BindableProperty IsLoadingProperty =
                Xamarin.Forms.BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(PieChart), false,
                        BindingMode.TwoWay, propertyChanged: IsloadingChanged);


        public static void IsloadingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chart = (PieChart) bindable;

            // True fades the loading chart in, false fades it out.
            chart.ExecuteAnimation((bool) newValue);
        }


        /// <summary>
        ///     is in loding state
        /// </summary>
        public bool IsLoading
        {
            get => (bool) GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }


        /// <summary>
        ///     scale of the hole of the pie chart
        /// </summary>
        public static Xamarin.Forms.BindableProperty HoleRadiusProperty =
            Xamarin.Forms.BindableProperty.Create(nameof(HoleRadius), typeof(float), typeof(PieChart), 0.5f,
                BindingMode.TwoWay);


        /// <summary>
        ///     scale of the hole of the pie chart
        /// </summary>
        public float HoleRadius
        {
            get => (float) GetValue(HoleRadiusProperty);
            set => SetValue(HoleRadiusProperty, value);
        }

        public PieChart()
        {
            _dataOneChart = new ChartView
            {
                BackgroundColor = Color.Transparent
            };

            _dataTwoChart = new ChartView
            {
                BackgroundColor = Color.Transparent
            };

            // Four equal slices of 25 make quarters in grey shades as a loading placeholder.
            var entries = new List<Entry>
            {
                new Entry(25)
                {
                    Color = SKColor.Parse("#8E8E8E")
                },
                new Entry(25)
                {
                    Color = SKColor.Parse("#B6B6B6")
                },
                new Entry(25)
                {
                    Color = SKColor.Parse("#E4E4E4")
                },
                new Entry(25)
                {
                    Color = SKColor.Parse("#BDBDBD")
                }
            };

            // Read in the constructor, HoleRadius is still its default of 0.5, and later changes
            // do not reach this loading chart.
            var chart = new DonutChart
            {
                Entries = entries,
                HoleRadius = HoleRadius,
                BackgroundColor = SKColors.Transparent
            };

            _loadingChart = new ChartView
            {
                Chart = chart,
                Opacity = 0
            };

            // All layers start hidden; the loading chart is added last, so it draws on top.
            _dataTwoChart.Opacity = 0;
            _dataOneChart.Opacity = 0;

            Children.Add(_dataOneChart);
            Children.Add(_dataTwoChart);
            Children.Add(_loadingChart);
        }

        public async Task UpdatePieChart()
        {
            ChartView toHide;
            ChartView toShow;
            var version = ++_updateVersion;

            //we got 2 chart for 2 diferent datasource => for animation reason
            if (_dataOneChart.Chart == null)
            {
                // If the first layer is empty it shows the new data, otherwise the second does;
                // since a completed update clears the hidden layer, layers alternate: one, two,
                // one.
                toShow = _dataOneChart;
                toHide = _dataTwoChart;
            }
            else
            {
                toShow = _dataTwoChart;
                toHide = _dataOneChart;
            }

            // Null or empty input gives an empty entry list instead of an error.
            var data = ItemsSource == null || ItemsSource.Any() == false ? new List<Entry>() : ItemsSource;

            // ToArray copies the entries, so later edits to the bound list do not change this
            // chart.
            var chart = new DonutChart { Entries = data.ToArray(), HoleRadius = HoleRadius };

            toShow.Chart = chart;

            //animate
            await toShow.FadeTo(1, FadingTransitionMilliseconds, Easing.CubicIn);
            // A newer update started during the fade-in, so it handles hiding and this one stops.
            if (version != _updateVersion)
                return;
            await toHide.FadeTo(0, FadingTransitionMilliseconds, Easing.CubicIn);
            // Clearing the chart marks this layer empty so the next update picks it.
            if (version == _updateVersion)
                toHide.Chart = null;
        }

        private void ExecuteAnimation(bool start)
        {
            // Starting gives data 0 and loading 1; stopping reverses them.
            var pieChatOpacity = start ? 0 : 1;
            var loadingOpacity = start ? 1 : 0;

            if (start)
            {
                // The rotation is started and not awaited.
                Task.Run(() => { return RotatePieChart(); });
            }
            else
            {
                // Stopping the loading state halts the loading chart's rotation.
                _loadingChart.CancelAnimations();
            }

            var changeAnimation = new Animation();
            // Each fade runs from the layer's current opacity, so a toggle mid-fade carries on
            // from where it is rather than jumping.
            changeAnimation.Add(0, 1, new Animation(f => _dataOneChart.Opacity = f, _dataOneChart.Opacity,
                pieChatOpacity, animationEasing));
            changeAnimation.Add(0, 1, new Animation(f => _loadingChart.Opacity = f, _loadingChart.Opacity,
                loadingOpacity, animationEasing));

            changeAnimation.Commit(this, "startAnimationChart", 16, FadingTransitionMilliseconds);
        }

        private async Task RotatePieChart()
        {
            if (isInRotationAnimation)
                //already in rotation animation (cf : For now optimize two times)
                return;

            isInRotationAnimation = true;

            // A single half turn relative to the current angle over 4 s, not a loop; clearing the
            // flag afterwards lets the next loading start rotate again.
            await _loadingChart.RelRotateTo(180, 4000, animationEasing);
            isInRotationAnimation = false;
        }
    }
}
