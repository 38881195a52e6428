/*
 * Code-behind that gives a ProspectusReaderViewModel binding context a scroll callback for the
 * Mosaic collection, and shows the root grid only while the view is appearing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Prospectus.Catalogue
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProspectusReaderView
	{
		public ProspectusReaderView()
		{
            InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var bindingContext = BindingContext as ProspectusReaderViewModel;
            // Only a ProspectusReaderViewModel gets the callback, and null or any other context
            // changes nothing.
            if (bindingContext == null)
                return;

            bindingContext.OnScroll = (page) =>
            {
                var gridMosaic = this.FindByName<CollectionView>("Mosaic");

                // ScrollTo works on the UI, so it is posted to the main thread whichever thread
                // calls OnScroll.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // ScrollTo takes a zero-based item index, as the view model's page index is.
                    gridMosaic.ScrollTo(page, position: ScrollToPosition.Start, animate: false);
                });

            };
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            GridRoot.IsVisible = true;
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // The grid is hidden after the base call, mirroring the order in OnAppearing.
            GridRoot.IsVisible = false;
        }
    }
}
