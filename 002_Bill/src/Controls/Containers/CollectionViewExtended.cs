/*
 * A CollectionView that reports each vertical scroll offset as a collapsible-header trigger. When
 * given the header height, it adds an empty header of that height and moves itself, or its
 * enclosing RefreshView, up by that amount, so the overlaid header covers exactly that space.
 */
using System;
using Bill.Tools.UI;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    public class CollectionViewExtended : CollectionView, ICollapsibleControlTrigger
    {
        public CollectionViewExtended()
        {
            Scrolled += ListViewExtended_Scrolled;
        }


        public bool GotRefreshView { get; set; }
        
        private void ListViewExtended_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            var positionCorrected = e.VerticalOffset ;

            OnContentScroll?.Invoke(this, positionCorrected);
        }

        public event EventHandler<double> OnContentScroll;

        public void UpdateViewOnCollapsibleHeaderDefined(double headerHeight)
        {
            this.Header = new Grid{HeightRequest = headerHeight};
            // When GotRefreshView is true, an enclosing RefreshView must exist, because the lookup
            // result is used directly.
            View container = GotRefreshView ? (View)UIHelper.GetContainingView<RefreshView>(this) : this;
            container.Margin = new Thickness(Margin.Left, -headerHeight, Margin.Right, Margin.Bottom);
        }
    }
}
