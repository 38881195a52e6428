/*
 * Code-behind for a tab content view whose layout is declared in XAML.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Bill.UI.Prospectus.Rayons
{
    public partial class RayonsListView : Controls.Navigation.TabContentView
    {
        public RayonsListView()
        {
            // Loads the XAML-defined controls, so they exist before anything uses them.
            InitializeComponent();
        }
    }
}
