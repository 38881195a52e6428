// Stand-in for Android.Graphics.Color: an ARGB colour.
using System.Globalization;

namespace Android.Graphics
{
    public partial struct Color
    {
        readonly int _argb;

        public Color(int r, int g, int b, int a = 255)
        {
            _argb = (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF);
        }

        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        public override string ToString() => "#" + _argb.ToString("X8", CultureInfo.InvariantCulture);
    }
}
