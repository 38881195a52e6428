using ZXing.Net.Mobile.Forms;

namespace Bill.Controls
{
    /// <summary>The barcode of a value (the fidelity card, a coupon) drawn with ZXing.</summary>
    public class BarcodeImageView : ZXingBarcodeImageView
    {
    }
}
