// Stand-in for Android.Views.ViewConfiguration: Android's touch timeouts and distances (in pixels at the context's density).
using Android.Content;

namespace Android.Views
{
    public partial class ViewConfiguration : Java.Lang.Object
    {
        readonly float _density;

        ViewConfiguration(float density)
        {
            _density = density;
        }

        public static int LongPressTimeout => 500;

        public static int DoubleTapTimeout => 300;

        public static ViewConfiguration Get(Context context) => new ViewConfiguration(context.Resources.DisplayMetrics.Density);

        /// <summary>How far a finger moves before a touch is a drag (8 dp).</summary>
        public int ScaledTouchSlop => (int)(8 * _density + 0.5f);

        /// <summary>The slowest fling, in pixels a second (50 dp).</summary>
        public int ScaledMinimumFlingVelocity => (int)(50 * _density + 0.5f);
    }
}
