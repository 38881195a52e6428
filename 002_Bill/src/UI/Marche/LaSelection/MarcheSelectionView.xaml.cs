/*
 * Forwards a tapped Produit list item to the bound view model's GoToInformationPage.
 */
using Xamarin.Forms;
using Bill.Models.Marche;

namespace Bill.UI.Marche.LaSelection
{
    public partial class MarcheSelectionView
    {
        MarcheSelectionViewModel CurrentVM => BindingContext as MarcheSelectionViewModel;

        public MarcheSelectionView()
        {
            InitializeComponent();
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores the tap when BindingContext is not this view model type or the item isn't a
            // Produit.
            if (CurrentVM != null &&
                e.Item is Produit
            )
            {
                var prd = (Produit)e.Item;
                CurrentVM.GoToInformationPage(prd);
            }
        }
    }
}
