/*
 * Code-behind whose XAML layout is compiled at build time and loaded on construction.
 */
using Xamarin.Forms.Xaml;

namespace Bill.UI.Marche.LaSelection.Cells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MarcheSelectionGroupHeaderCell
	{
		public MarcheSelectionGroupHeaderCell()
		{
			// Builds the XAML-declared layout; it must run before that content is used.
			InitializeComponent();
		}
	}
}
