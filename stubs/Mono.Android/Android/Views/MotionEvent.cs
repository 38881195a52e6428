// Stand-in for Android.Views.MotionEvent: one step of a touch gesture (a finger down, moving, a second finger, up), its fingers' positions in pixels from the view it is handed to, and its times.
using System.Linq;

namespace Android.Views
{
    public sealed partial class MotionEvent : Java.Lang.Object
    {
        readonly float[] _x, _y;

        MotionEvent(long downTime, long eventTime, MotionEventActions action, float[] x, float[] y)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            _x = x;
            _y = y;
            RawX = x[0];
            RawY = y[0];
        }

        /// <summary>Stand-in extra (Android's takes pointer property and coordinate arrays): an event with one position per finger down, on the screen until offset.</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float[] x, float[] y) => new MotionEvent(downTime, eventTime, action, x.ToArray(), y.ToArray());

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        public long DownTime { get; }

        public long EventTime { get; }

        public int PointerCount => _x.Length;

        /// <summary>The first finger on the screen, whatever view the event is handed to.</summary>
        public float RawX { get; }

        public float RawY { get; }

        public float GetX() => _x[0];

        public float GetY() => _y[0];

        public float GetX(int pointerIndex) => _x[pointerIndex];

        public float GetY(int pointerIndex) => _y[pointerIndex];

        public void OffsetLocation(float deltaX, float deltaY)
        {
            for (int i = 0; i < _x.Length; i++)
            {
                _x[i] += deltaX;
                _y[i] += deltaY;
            }
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
        PointerIndexShift = 8
    }
}
