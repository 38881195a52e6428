using System;
using Android.Content;
using Android.Views;
using Bill.Controls.Containers;
using Bill.Droid;
using Bill.Tools.Framework;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SwipeableContainer), typeof(SwipeableContainerRenderer))]

namespace Bill.Droid
{
    /// <summary>
    /// Takes a sideways drag from the container's content (past the touch slop, more sideways than up or down): the container follows
    /// the finger (InvokeHorizontalSwipe with the offset since the touch went down) and settles when it lifts (InvokeSwipeEnded). Taps
    /// stay with the content.
    /// </summary>
    public class SwipeableContainerRenderer : VisualElementRenderer<SwipeableContainer>
    {
        readonly int _touchSlop;
        float _downX, _downY;

        public SwipeableContainerRenderer(Context context) : base(context)
        {
            _touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        // Screen positions: the container moves under the finger.
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down)
            {
                _downX = ev.RawX;
                _downY = ev.RawY;
                return false;
            }
            float sideways = Math.Abs(ev.RawX - _downX);
            return ev.ActionMasked == MotionEventActions.Move && Element.IsSwipeEnabled && sideways > _touchSlop && sideways > Math.Abs(ev.RawY - _downY);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Move:
                    Element.InvokeHorizontalSwipe(Context.FromPixels(e.RawX - _downX));
                    return true;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    Element.InvokeSwipeEnded().FireAndForget();
                    return true;
                default:
                    return false;
            }
        }
    }
}
