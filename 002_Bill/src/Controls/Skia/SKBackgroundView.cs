using Bill.Tools.UI;
using SkiaSharp.Views.Forms;

namespace Bill.Controls.Skia
{
    /// <summary>The app's page background (UIHelper.PaintBackground) as a view.</summary>
    public class SKBackgroundView : SKCanvasView
    {
        public SKBackgroundView()
        {
            PaintSurface += (sender, e) => UIHelper.PaintBackground(e.Surface.Canvas, e.Info.Height);
        }
    }
}
