using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.TombolaList
{
    /// <summary>
    /// A raffle's prizes with their value, description and legal notice; the nav bar opens the
    /// rules.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizesDetailsModalView
    {
        public PrizesDetailsModalView()
        {
            InitializeComponent();
        }
    }
}
