/*
 * Defines value structs for tap, pan and pinch gestures, and a listener interface that receives
 * them along with touch-down and release notices.
 */
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    // Event definition

    public struct GestureOverlayTapEvent
    {
        public double X;
        public double Y;
    }

    public struct GestureOverlayPanEvent
    {
        public GestureStatus Status;
        public double TotalX;
        public double TotalY;

        /// <summary>
        /// These flags give the direction of a pan, alongside its total offsets.
        /// </summary>
        public bool IsLeftSwipe;
        public bool IsRightSwipe;
        public bool IsTopSwipe;
        public bool IsBottomSwipe;
    }

    public struct GestureOverlayPinchEvent
    {
        public GestureStatus Status;
        public double X;
        public double Y;
        public double Scale;
    }

    // Event listener

    public interface IGestureOverlayListener 
    {
        
        void OnTapEvent(GestureOverlayTapEvent e);
        void OnDoubleTapEvent(GestureOverlayTapEvent e);
        void OnPanEvent(GestureOverlayPanEvent e);
        void OnPinchEvent(GestureOverlayPinchEvent e);
        /// <summary>
        /// Touch-down reuses the tap struct to carry the position, while release carries no data.
        /// </summary>
        void OnTouchDown(GestureOverlayTapEvent e);
        void OnTouchRelease();

    }
}
