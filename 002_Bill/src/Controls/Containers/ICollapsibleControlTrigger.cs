using System;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    /// <summary>
    /// Contract for a view that reports scroll offsets and adjusts itself once a collapsible
    /// header's height is known.
    /// </summary>
    public interface ICollapsibleControlTrigger
    {
        event EventHandler<double> OnContentScroll;

        void UpdateViewOnCollapsibleHeaderDefined(double headerHeight);
    }
}
