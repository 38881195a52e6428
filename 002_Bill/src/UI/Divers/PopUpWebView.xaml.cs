/*
 * Shows a web page in a modal and forwards each finished navigation to the bound
 * PopUpWebViewModel. The back and forward buttons walk the web view's history, and the hardware
 * back button closes the popup through the model.
 */
using System;
using Bill.Controls;
using Bill.Controls.Navigation;
using Xamarin.Forms;

namespace Bill.UI.Divers
{
	public partial class PopUpWebView : PageModal
	{
		public PopUpWebView() : base(true, false)
		{
			InitializeComponent();

			webviewex.Navigated += Webviewex_PageLoaded;
		}

		void Webviewex_PageLoaded(object sender, EventArgs e)
		{
			// BindingContext must already be a PopUpWebViewModel when the first navigation
			// completes, or this cast throws.
			var modelExtended = (PopUpWebViewModel)BindingContext;
			if (modelExtended.PageLoadedCmd.CanExecute(sender))
				modelExtended.PageLoadedCmd.Execute(sender);
		}

		void backClicked(object sender, EventArgs e)
		{
			if (webviewex.CanGoBack)
				webviewex.GoBack();
		}

		void forwardClicked(object sender, EventArgs e)
		{
			if (webviewex.CanGoForward)
				webviewex.GoForward();
		}

		protected override bool OnBackButtonPressed()
		{
			(BindingContext as PopUpWebViewModel)?.ClosePopupScreen();
			// Returning true stops the platform's default back handling, so closing happens only
			// through ClosePopupScreen.
			return true;
		}
	}
}
