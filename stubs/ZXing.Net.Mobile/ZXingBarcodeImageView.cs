// Stand-in for ZXing.Net.Mobile.Forms' ZXingBarcodeImageView: an Image showing BarcodeValue drawn in BarcodeFormat by ZXing.Net.
using System;
using System.IO;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE,
            propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Draw());
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null,
            propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Draw());

        public BarcodeFormat BarcodeFormat { get => (BarcodeFormat)GetValue(BarcodeFormatProperty); set => SetValue(BarcodeFormatProperty, value); }
        public string BarcodeValue { get => (string)GetValue(BarcodeValueProperty); set => SetValue(BarcodeValueProperty, value); }

        /// <summary>
        /// Draws at the requested size (ZXing's smallest when none is set) as a bitmap; an empty value,
        /// or one the format cannot hold, shows nothing.
        /// </summary>
        void Draw()
        {
            if (string.IsNullOrEmpty(BarcodeValue))
            {
                Source = null;
                return;
            }
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat,
                Options = new EncodingOptions { Width = Math.Max(0, (int)WidthRequest), Height = Math.Max(0, (int)HeightRequest), Margin = 0 }
            };
            try
            {
                var bitmap = ToBitmap(writer.Write(BarcodeValue));
                Source = ImageSource.FromStream(() => new MemoryStream(bitmap, false));
            }
            catch (Exception e) when (e is ArgumentException || e is WriterException)
            {
                Source = null;
            }
        }

        /// <summary>A 32-bit top-down BMP of ZXing's BGRA pixels.</summary>
        static byte[] ToBitmap(ZXing.Rendering.PixelData pixels)
        {
            const int headerSize = 54;
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(headerSize + pixels.Pixels.Length);
                writer.Write(0);
                writer.Write(headerSize);
                writer.Write(40);
                writer.Write(pixels.Width);
                writer.Write(-pixels.Height);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(pixels.Pixels.Length);
                writer.Write(new byte[16]);
                writer.Write(pixels.Pixels);
            }
            return stream.ToArray();
        }
    }
}
