/*
 * A tab content view, compiled from XAML, whose constructor only loads its markup.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE.TrustBadge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrustBadgeView : TabContentView
    {
        public TrustBadgeView()
        {
            // Creates the XAML-declared elements; they don't exist before this call.
            InitializeComponent();
        }
    }
}
