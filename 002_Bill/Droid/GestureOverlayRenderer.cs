/*
 * Reads the raw touch events of a GestureOverlay and turns them into listener calls, keeping the
 * state of one touch sequence in fields across events. Down resets that state. A second finger
 * cancels any pan and starts a pinch, which stays in charge until the touch ends. One-finger moves
 * track velocity and start a pan once the finger passes the touch slop. On Up, a pan is completed;
 * a release with no pan and no pinch goes to Tapped instead. Tapped posts a single tap late, so
 * that a second tap can replace it with a double tap.
 */
using System;
using Android.Content;
using Android.Views;
using Bill.Controls.Containers;
using Bill.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GestureOverlay), typeof(GestureOverlayRenderer))]

namespace Bill.Droid
{
    /// <summary>
    /// Turns the touches on a gesture overlay into its listener's calls, in the overlay's units: touch down and release; a tap, told once
    /// the double-tap time has passed with no second one; a double tap; a pan once the finger moves past the touch slop, a swipe when it is
    /// thrown (the direction it was going fastest); a pinch of two fingers, its scale from their first spacing.
    /// </summary>
    public class GestureOverlayRenderer : VisualElementRenderer<GestureOverlay>
    {
        /// <summary>
        /// This is the distance in pixels that the finger must travel from its down point before a
        /// pan starts.
        /// </summary>
        readonly int _touchSlop;
        /// <summary>
        /// This is the speed in pixels per second that a completed pan must exceed to count as a
        /// swipe.
        /// </summary>
        readonly int _flingVelocity;
        float _downX, _downY, _lastX, _lastY;
        /// <summary>
        /// _lastTapUp is -1 while no earlier tap is waiting to be paired into a double tap.
        /// </summary>
        long _lastTime, _lastTapUp = -1;
        double _velocityX, _velocityY, _pinchSpan;
        bool _panning, _pinching;
        /// <summary>
        /// Every tap bumps this counter. A delayed single tap fires only if the counter still holds
        /// the value it saw.
        /// </summary>
        int _taps;

        public GestureOverlayRenderer(Context context) : base(context)
        {
            ViewConfiguration configuration = ViewConfiguration.Get(context);
            _touchSlop = configuration.ScaledTouchSlop;
            _flingVelocity = configuration.ScaledMinimumFlingVelocity;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            IGestureOverlayListener listener = Element?.Listener;
            // Declining the event (false) when there is no listener means that this view gets no
            // more events of this touch.
            if (listener == null)
                return false;
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    _downX = _lastX = e.GetX();
                    _downY = _lastY = e.GetY();
                    _lastTime = e.EventTime;
                    _velocityX = _velocityY = 0;
                    // Each new touch starts with no pan, no pinch and zero velocity, so values
                    // left from the previous touch cannot leak in.
                    _panning = _pinching = false;
                    listener.OnTouchDown(At(e.GetX(), e.GetY()));
                    break;
                // When a second finger goes down, any pan in progress is cancelled and a pinch
                // begins. The finger spacing at this moment becomes the base for Scale.
                case MotionEventActions.PointerDown:
                    if (_panning)
                        listener.OnPanEvent(Pan(GestureStatus.Canceled, e));
                    _panning = false;
                    _pinching = true;
                    _pinchSpan = Span(e);
                    listener.OnPinchEvent(Pinch(GestureStatus.Started, e));
                    break;
                // While pinching, moves never reach the pan path. Pinch reads pointer 1, so it is
                // raised only while at least two pointers are down.
                case MotionEventActions.Move when _pinching:
                    if (e.PointerCount > 1)
                        listener.OnPinchEvent(Pinch(GestureStatus.Running, e));
                    break;
                case MotionEventActions.Move:
                    if (e.EventTime > _lastTime)
                    {
                        // Velocity is in pixels per second from the last two samples; for example,
                        // 30 px in 15 ms gives 30 * 1000 / 15 = 2000. The EventTime check above
                        // keeps the divisor above zero.
                        _velocityX = (e.GetX() - _lastX) * 1000.0 / (e.EventTime - _lastTime);
                        _velocityY = (e.GetY() - _lastY) * 1000.0 / (e.EventTime - _lastTime);
                    }
                    _lastX = e.GetX();
                    _lastY = e.GetY();
                    _lastTime = e.EventTime;
                    // This is the straight-line distance from the down point. For example, with a
                    // slop of 24, an offset of (18, 18) is about 25.5 px away, so the pan starts.
                    if (!_panning && Math.Sqrt(Square(e.GetX() - _downX) + Square(e.GetY() - _downY)) > _touchSlop)
                    {
                        _panning = true;
                        listener.OnPanEvent(Pan(GestureStatus.Started, e));
                    }
                    // The move that starts a pan also reports Running, so the listener gets both
                    // Started and Running on the same event.
                    if (_panning)
                        listener.OnPanEvent(Pan(GestureStatus.Running, e));
                    break;
                // Lifting one of the fingers completes the pinch. _pinching stays set, so later
                // one-finger moves are ignored and the final Up raises no tap.
                case MotionEventActions.PointerUp when _pinching:
                    listener.OnPinchEvent(Pinch(GestureStatus.Completed, e));
                    break;
                case MotionEventActions.Up:
                    if (_panning)
                        listener.OnPanEvent(Pan(GestureStatus.Completed, e));
                    else if (!_pinching)
                        Tapped(listener, e);
                    // Every Up reports a release, whether it ended a pan, a pinch or a tap.
                    listener.OnTouchRelease();
                    break;
                // A cancelled sequence cancels any pan in progress and still reports a release,
                // but it never counts as a tap.
                case MotionEventActions.Cancel:
                    if (_panning)
                        listener.OnPanEvent(Pan(GestureStatus.Canceled, e));
                    listener.OnTouchRelease();
                    break;
            }
            // The event is consumed here, so the rest of the touch sequence keeps coming to this
            // view.
            return true;
        }

        // A second tap within the double-tap time is a double tap (and the first is not told as a tap).
        void Tapped(IGestureOverlayListener listener, MotionEvent e)
        {
            GestureOverlayTapEvent tap = At(e.GetX(), e.GetY());
            // This tap's number is captured for the delayed callback. Any later tap, including the
            // one that makes a double tap, changes _taps, which stops this tap from firing.
            int taps = ++_taps;
            // This compares this press's down time with the previous tap's release. For example, a
            // release at 1000 ms and a press at 1200 ms are 200 ms apart; with a 300 ms timeout,
            // that is a double tap.
            if (_lastTapUp >= 0 && e.DownTime - _lastTapUp <= ViewConfiguration.DoubleTapTimeout)
            {
                // Clearing this means a third quick tap starts a new pair, rather than making
                // another double tap.
                _lastTapUp = -1;
                listener.OnDoubleTapEvent(tap);
                return;
            }
            // The release time is stored so that the next press can be measured against it.
            _lastTapUp = e.EventTime;
            PostDelayed(() =>
            {
                if (taps == _taps)
                    listener.OnTapEvent(tap);
            }, ViewConfiguration.DoubleTapTimeout);
        }

        /// <summary>
        /// FromPixels converts raw pixel coordinates into the units that Forms layouts use.
        /// </summary>
        GestureOverlayTapEvent At(float x, float y) => new GestureOverlayTapEvent { X = Context.FromPixels(x), Y = Context.FromPixels(y) };

        GestureOverlayPanEvent Pan(GestureStatus status, MotionEvent e)
        {
            // Only a completed pan can be a swipe, and the faster axis picks the direction. For
            // example, a velocity of (-1500, 400) with a fling minimum of 100 is thrown and
            // sideways with a negative X, which makes a left swipe.
            bool thrown = status == GestureStatus.Completed && Math.Max(Math.Abs(_velocityX), Math.Abs(_velocityY)) > _flingVelocity;
            bool sideways = Math.Abs(_velocityX) > Math.Abs(_velocityY);
            return new GestureOverlayPanEvent
            {
                Status = status,
                TotalX = Context.FromPixels(e.GetX() - _downX),
                TotalY = Context.FromPixels(e.GetY() - _downY),
                IsLeftSwipe = thrown && sideways && _velocityX < 0,
                IsRightSwipe = thrown && sideways && _velocityX > 0,
                IsTopSwipe = thrown && !sideways && _velocityY < 0,
                IsBottomSwipe = thrown && !sideways && _velocityY > 0
            };
        }

        /// <summary>
        /// The position is the midpoint of the first two pointers. Scale is the current spacing
        /// over the spacing when the pinch started; for example, 300 px over 200 px gives 1.5.
        /// </summary>
        GestureOverlayPinchEvent Pinch(GestureStatus status, MotionEvent e) => new GestureOverlayPinchEvent
        {
            Status = status,
            X = Context.FromPixels((e.GetX(0) + e.GetX(1)) / 2),
            Y = Context.FromPixels((e.GetY(0) + e.GetY(1)) / 2),
            Scale = Span(e) / _pinchSpan
        };

        /// <summary>
        /// This is the distance between pointers 0 and 1, so it needs two pointers down.
        /// </summary>
        static double Span(MotionEvent e) => Math.Sqrt(Square(e.GetX(1) - e.GetX(0)) + Square(e.GetY(1) - e.GetY(0)));

        static double Square(double value) => value * value;
    }
}
