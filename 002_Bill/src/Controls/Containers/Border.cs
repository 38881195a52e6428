/*
 * Extends Frame so that two bindable properties drive Frame's own settings: Stroke is copied into
 * BorderColor, and StrokeThickness into Padding, which insets the content by the width of the
 * line. DashWidth and DashGap only store values, and nothing in this class reads them. The
 * constructor switches the shadow off.
 */
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    /// <summary>
    /// Its content inside a line (Stroke, StrokeThickness) with rounded corners; the dashes
    /// (DashWidth, DashGap) are drawn by the platform's renderer, a plain line without one.
    /// </summary>
    public class Border : Frame
    {
        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(Border), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((Border)bindable).BorderColor = (Color)newValue);
        /// <summary>
        /// Padding takes a double here, so a thickness of 2 insets the content by 2 on all four
        /// sides.
        /// </summary>
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(Border), 1d,
            propertyChanged: (bindable, oldValue, newValue) => ((Border)bindable).Padding = (double)newValue);
        public static readonly BindableProperty DashWidthProperty = BindableProperty.Create(nameof(DashWidth), typeof(double), typeof(Border), 0d);
        public static readonly BindableProperty DashGapProperty = BindableProperty.Create(nameof(DashGap), typeof(double), typeof(Border), 0d);

        public Color Stroke { get => (Color)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }

        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }

        public double DashWidth { get => (double)GetValue(DashWidthProperty); set => SetValue(DashWidthProperty, value); }

        public double DashGap { get => (double)GetValue(DashGapProperty); set => SetValue(DashGapProperty, value); }

        public Border()
        {
            HasShadow = false;
            // No propertyChanged callback runs for a default value, so the default thickness of 1
            // is written to Padding here. Without this line Padding would keep Frame's own default
            // until StrokeThickness is set.
            Padding = StrokeThickness;
        }
    }
}
