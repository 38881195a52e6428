/*
 * Grid-based header cell whose constructor only loads its XAML-defined layout.
 */
using Bill.Models;
using Bill.Models.Marche;
using Xamarin.Forms;

namespace Bill.UI.MaSelection.Cells
{
    public partial class SelectionHeaderCell : Grid
	{
		public SelectionHeaderCell()
		{
			InitializeComponent();
		}
	}

}
