/*
 * A plain View that only holds the gesture listener passed to its constructor.
 */
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class GestureOverlay : View
    {
        public IGestureOverlayListener Listener { get; set; }

        public GestureOverlay(IGestureOverlayListener listener)
        {
            Listener = listener;
        }
    }
}
