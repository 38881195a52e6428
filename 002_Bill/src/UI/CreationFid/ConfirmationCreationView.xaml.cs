using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.CreationFid
{
    /// <summary>
    /// The new card: its number as text and barcode, and the way on to registering it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationCreationView : PageModal
    {
        public ConfirmationCreationView()
        {
            InitializeComponent();
        }
    }
}
