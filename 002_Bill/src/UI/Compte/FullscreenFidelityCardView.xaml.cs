/*
 * Shows a modal page whose card grid, on its first size change, is scaled to fit the page and
 * moved to the page's vertical centre.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace Bill.UI.Compte
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullscreenFidelityCardView : PageModal
	{
		public FullscreenFidelityCardView() : base(false, false)
		{
			InitializeComponent ();
		}

		void FullScreenCardGrid_SizeChanged(object sender, System.EventArgs e)
		{
			// Grid width is fitted to page height and grid height to page width: a 400x800 page
			// and 600x300 grid give 720/600=1.2 and 380/300≈1.27, so scale 1.2.
			double normalHeight = root.Height - 80;
			double widthRatio = normalHeight / FullScreenCardGrid.Width;
			double maxWidth = root.Width - 20;
			double heightRatio = maxWidth / FullScreenCardGrid.Height;

			FullScreenCardGrid.Scale = Math.Min(widthRatio, heightRatio);
			FullScreenCardGrid.TranslationY = root.Height / 2 - FullScreenCardGrid.Bounds.Center.Y;
			// Unsubscribing makes this fit run only once.
			FullScreenCardGrid.SizeChanged -= FullScreenCardGrid_SizeChanged;
		}
	}
}
