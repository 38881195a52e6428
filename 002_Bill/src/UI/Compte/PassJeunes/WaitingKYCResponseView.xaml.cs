/*
 * Code-behind for the waiting page: it passes two false flags to the modal base, then loads its
 * XAML.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.PassJeunes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitingKYCResponseView : PageModal
    {
        public WaitingKYCResponseView() : base(false,false)
        {
            InitializeComponent();
        }
    }
}
