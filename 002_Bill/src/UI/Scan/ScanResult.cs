/*
 * Holds one barcode read as three plain strings: format, value and addon. The format text comes
 * from ConvertZXingFormatToString, which uses the ZXing enum name, so BarcodeFormat.EAN_13 becomes
 * "EAN_13".
 */
using ZXing;

namespace Bill.UI.Scan
{
    public class ScanResult
    {
        public const string ManualInputType = "SAISIE";
        public const string UnknownType = "SAISIE";
        public string BarcodeFormat { get => _format; set => _format = value; }
        public string BarcodeValue { get => _value; set => _value = value; }
        public string BarcodeAddon { get => _addon; set => _addon = value; }
        private string _format;
        private string _value;
        private string _addon;

        public ScanResult()
        {

        }

        public static string ConvertZXingFormatToString(ZXing.BarcodeFormat format)
        {
            return format.ToString();
        }
    }
}
