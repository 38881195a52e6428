/*
 * Grid cell that shows a Produit's image from its URL, refreshing it each time the binding context
 * changes.
 */
using Bill.Models.Marche;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Data;

namespace Bill.UI.Marche.LaSelection.Cells
{
    public partial class MarcheSelectionCell : Grid
    {

        public MarcheSelectionCell()
        {
            InitializeComponent();
        }

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Product Image
			ProductImage.Source = null;

			// Because the source was cleared first, a null or non-Produit context leaves no image
			// rather than the previous product's.
			if (!(BindingContext is Produit p))
			{
				return;
			}

			ProductImage.Source = p.ImgURL;
		}
	}
}
