// Stand-in for Android.Graphics.Bitmap: a bitmap (named by the binding only).
namespace Android.Graphics
{
    public partial class Bitmap : Java.Lang.Object
    {
    }
}
