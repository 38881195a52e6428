/*
 * Adds swipe start and end events to a ScrollView and, just before raising each, turns the nearest
 * enclosing RefreshView off or back on, so pull-to-refresh is unavailable while a swipe is in
 * progress.
 */
using System;
using Bill.Tools.UI;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class ScrollViewExtended : ScrollView
    {
        public ScrollViewExtended()
        {

        }
        
        public event EventHandler OnSwipingStarted;
        public event EventHandler OnSwipingEnded;

        public void InvokeOnSwipingStarted()
        {
            ManageParentPullToRefresh(false);
            OnSwipingStarted?.Invoke(this, EventArgs.Empty);
        }

        public void InvokeOnSwipingEnded()
        {
            ManageParentPullToRefresh(true);
            OnSwipingEnded?.Invoke(this, EventArgs.Empty);
        }

        private void ManageParentPullToRefresh(bool isEnabled)
        {
            // With no enclosing RefreshView nothing is toggled, but the events are still raised.
            var refreshView = UIHelper.GetContainingView<RefreshView>(this);

            if (refreshView == null)
            {
                return;  
            }

            refreshView.IsEnabled = isEnabled;
        }
    }
}
