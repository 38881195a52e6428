/*
 * Shows a modal page whose add-card button slides away and returns as the modify button's text
 * changes; Handle_PropertyChanged compares that text with the cancel resource to choose the
 * direction.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Bill.AttachedProperties;
using Bill.Controls;
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Bill.UI.PaiementMobile.MethodesPaiement
{
	public partial class PaymentCardListView : PageModal
	{
		public PaymentCardListView() : base(true, true)
		{
			InitializeComponent();
		}


		private void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Text changes trigger an animation.
			if (e.PropertyName == Label.TextProperty.PropertyName)
			{
				// While editing, the button reads the cancel text, so the add button slides 500
				// units down out of view.
				if (ModifyButton.Text == TextResources.PaiementMobile_SelectionCarte_AnnulerTexte)
				{
					NewCardButton.TranslateTo(0, 500, 250, Easing.SinIn);
				}
				else
				{
					// Any other text brings the button back to its resting position after a 100 ms
					// pause, queued on the main thread.
					Device.BeginInvokeOnMainThread(async () => 
					{
						await Task.Delay(100);
						await NewCardButton.TranslateTo(0, 0, 250, Easing.SinOut); 
					});
				}			
			}
		}
	}
}
