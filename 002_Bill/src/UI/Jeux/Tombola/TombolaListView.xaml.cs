/*
 * Tab content view whose layout comes entirely from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bill.Controls.Containers;

namespace Bill.UI.Jeux.Tombola
{
	public partial class TombolaListView : global::Bill.Controls.Navigation.TabContentView
	{
		public TombolaListView ()
		{
			// Builds the XAML-declared children; without it the view stays empty.
			InitializeComponent ();
		}
	}
}
