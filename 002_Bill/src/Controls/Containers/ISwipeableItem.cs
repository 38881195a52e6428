/*
 * Contract for an item holding a settable callback that takes the item itself as argument.
 */
using System;

namespace Bill.Controls.Containers
{
    public interface ISwipeableItem
    {
        Action<ISwipeableItem> OnSwippedAction { get; set; }
    }
}
