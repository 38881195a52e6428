using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Marche
{
    /// <summary>A quality label of a market product: its logo, name and description.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarcheDetailLabelPopInView : PopinView
    {
        public MarcheDetailLabelPopInView()
        {
            InitializeComponent();
        }
    }
}
