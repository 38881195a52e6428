// Stand-in for SkiaSharp.Views.Forms' colour extensions: Xamarin.Forms Color to SKColor.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) =>
            new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));

        // Color.Default holds -1 components; they come out as 0.
        static byte ToByte(double component) => (byte)Math.Round(Math.Clamp(component, 0, 1) * 255);
    }
}
