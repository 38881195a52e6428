/*
 * Code-behind that builds this TabContentView from its compiled XAML and adds no other behavior.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Prospectus.Catalogue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProspectusListView : TabContentView
    {
        public ProspectusListView()
        {
            // Builds the XAML-declared element tree, so named elements stay unset until this
            // returns.
            InitializeComponent();
        }
    }
}
