// Stand-in for Android.Graphics.Color: an ARGB colour.
using System.Globalization;

namespace Android.Graphics
{
    public partial struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b, int a = 255)
        {
            _argb = (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF);
        }

        public byte A => (byte)(_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);

        public static Color ParseColor(string colorString)
        {
            string hex = colorString.TrimStart('#');
            int value = int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color(hex.Length == 6 ? unchecked((int)0xFF000000) | value : value);
        }

        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        public override string ToString() => "#" + _argb.ToString("X8", CultureInfo.InvariantCulture);
    }
}
