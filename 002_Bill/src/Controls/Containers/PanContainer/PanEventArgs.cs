/*
 * Carries, for a pan event, the dragged view and the X and Y of its centre after the move. All
 * three are set in the constructor and are read-only.
 */
using System;
using Xamarin.Forms;

namespace Bill.Controls.Containers.PanContainer
{
    /// <summary>A dragged element and where its centre now is.</summary>
    public class PanEventArgs : EventArgs
    {
        public PanEventArgs(View elementPan, double newXCenter, double newYCenter)
        {
            ElementPan = elementPan;
            NewXCenter = newXCenter;
            NewYCenter = newYCenter;
        }

        public View ElementPan { get; }

        public double NewXCenter { get; }

        public double NewYCenter { get; }
    }
}
