/*
 * Code-behind for a tab view whose layout is defined in its compiled XAML.
 */
using Bill.Models.Prospectus.Rayons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Prospectus.Rayons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SousRayonsListView : Controls.Navigation.TabContentView
    {
        public SousRayonsListView()
        {
            // Builds the XAML-declared elements; they are unavailable until this runs.
            InitializeComponent();
        }
    }
}
