/*
 * Modal page whose paint handler draws a soft shadow filling its canvas, with the blur scaled to
 * the canvas height.
 */
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Label = Xamarin.Forms.Label;

namespace Bill.UI.Compte
{
    public partial class RegisterFidelityCardView : PageModal
    {
        public RegisterFidelityCardView() : base(false, false)
        {
            InitializeComponent();
        }
        
        private void shadowView_OnPaint(object sender, SKPaintSurfaceEventArgs e)
        {
            int width = e.Info.Width;
            int height = e.Info.Height;
            
            SKCanvas canvas = e.Surface.Canvas;
            
            using (SKPaint paint = new SKPaint())
            {
                var othersFactor = height;
                
                paint.IsAntialias = true;
                // Offsets are zero and both blur sigmas equal the canvas height, so a
                // 40-pixel-tall surface gets sigma 40. Only the shadow is drawn, black at alpha 30
                // of 255, not the shape itself.
                paint.ImageFilter = SKImageFilter.CreateDropShadowOnly(0, 0, (float) height, (float) height,
                                                                   new SKColor(0, 0, 0, 30));
                
                paint.Style = SKPaintStyle.Fill;
                paint.StrokeWidth = othersFactor;

                // Clearing first stops the translucent shadow from stacking on earlier frames.
                canvas.Clear(Color.Transparent.ToSKColor());

                var heartPath = new SKPath();
                // The rectangle uses surface pixels from e.Info, not view units.
                heartPath.AddRect(new SKRect(0, 0, width, height));
                paint.Color = ((Color)Application.Current.Resources["ColorTormeliaBlueLight"]).ToSKColor();

                canvas.DrawPath(heartPath, paint);
            }
        }
    }
}
