// Stand-in for Microcharts' Entry, Chart and DonutChart: draws the entries' shares as a ring on a SkiaSharp canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value) => Value = value;

        public float Value { get; }
        public SKColor Color { get; set; } = SKColors.Black;
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = Enumerable.Empty<Entry>();
        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            DrawContent(canvas, width, height);
        }

        public abstract void DrawContent(SKCanvas canvas, int width, int height);
    }

    public class DonutChart : Chart
    {
        /// <summary>Share of the radius left empty in the middle, 0 (a pie) to 1.</summary>
        public float HoleRadius { get; set; } = 0.5f;

        /// <summary>Each entry takes its share of the ring, clockwise from the top; a chart without a positive total draws nothing.</summary>
        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entries = (Entries ?? Enumerable.Empty<Entry>()).ToList();
            var total = entries.Sum(e => Math.Abs(e.Value));
            if (total <= 0)
                return;
            var radius = Math.Min(width, height) / 2f;
            var thickness = radius * (1 - Math.Clamp(HoleRadius, 0, 1));
            var ring = radius - thickness / 2;
            var bounds = new SKRect(width / 2f - ring, height / 2f - ring, width / 2f + ring, height / 2f + ring);
            var start = -90f;
            foreach (var entry in entries)
            {
                var sweep = 360f * Math.Abs(entry.Value) / total;
                using (var paint = new SKPaint { Color = entry.Color, Style = SKPaintStyle.Stroke, StrokeWidth = thickness, IsAntialias = true })
                using (var path = new SKPath())
                {
                    path.AddArc(bounds, start, sweep);
                    canvas.DrawPath(path, paint);
                }
                start += sweep;
            }
        }
    }
}

namespace Microcharts.Forms
{
    using SkiaSharp.Views.Forms;
    using Xamarin.Forms;

    /// <summary>A canvas view that draws its Chart, again whenever the chart changes.</summary>
    public class ChartView : SKCanvasView
    {
        public static readonly BindableProperty ChartProperty = BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView), null,
            propertyChanged: (b, o, n) => ((ChartView)b).InvalidateSurface());

        public ChartView()
        {
            PaintSurface += (sender, e) => Chart?.Draw(e.Surface.Canvas, e.Info.Width, e.Info.Height);
        }

        public Chart Chart { get => (Chart)GetValue(ChartProperty); set => SetValue(ChartProperty, value); }
    }
}
