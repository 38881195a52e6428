/*
 * Event data raised by SwipeableContainer: each move's pan translation, and whether a swipe ended
 * open.
 */
using System;

namespace Bill.Controls.Containers
{
    public class SwipeEventArgs : EventArgs
    {
        public double Delta { get; set; }
    }

    public class SwipeEndEventArgs : EventArgs
    {
        public bool IsOpen { get; set; }
    } 
}
