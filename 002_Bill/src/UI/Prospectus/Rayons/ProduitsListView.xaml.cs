/*
 * Code-behind for a tab content view whose layout is defined in its companion XAML.
 */
using Bill.Controls;
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Models.Prospectus.Rayons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Prospectus.Rayons
{
    public partial class ProduitsListView : TabContentView
    {
        public ProduitsListView()
        {
            // Builds the elements declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
