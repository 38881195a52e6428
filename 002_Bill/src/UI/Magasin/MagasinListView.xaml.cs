/*
 * A tab content page whose layout comes entirely from its XAML, loaded by InitializeComponent.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Magasin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MagasinListView : TabContentView
    {
        public MagasinListView()
        {
            InitializeComponent();
        }
    }
}
