using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Bill.Tools.UI
{
    /// <summary>
    /// View tree helpers: the nearest parent of a type, a view's centre on screen, and the page
    /// background drawn on a Skia canvas.
    /// </summary>
    public static class UIHelper
    {
        public static T GetContainingView<T>(this Element element) where T : Element
        {
            var parent = element?.Parent;
            while (parent != null && !(parent is T))
                parent = parent.Parent;
            return (T)parent;
        }

        /// <summary>Centre of the view in the coordinates of the page, translations included.</summary>
        public static Point GetAbsoluteCenterLocation(this VisualElement view)
        {
            double x = view.Width / 2, y = view.Height / 2;
            for (Element element = view; element is VisualElement visual; element = element.Parent)
            {
                x += visual.X + visual.TranslationX;
                y += visual.Y + visual.TranslationY;
            }
            return new Point(x, y);
        }

        /// <summary>Vertical gradient from the app's background colour to the page colour.</summary>
        public static void PaintBackground(SKCanvas canvas, int height)
        {
            var top = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
            var bottom = (Color)Application.Current.Resources["ColorBackgroundPage"];
            using (var paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(new SKPoint(0, 0), new SKPoint(0, height),
                    new[] { top.ToSKColor(), bottom.ToSKColor() }, null, SKShaderTileMode.Clamp);
                canvas.DrawPaint(paint);
            }
        }
    }
}
