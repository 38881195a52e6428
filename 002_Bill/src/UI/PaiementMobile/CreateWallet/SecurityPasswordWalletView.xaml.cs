/*
 * Code-behind for a modal page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Data;
using Bill.Controls.Navigation;
using Bill.Controls;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecurityPasswordWalletView : PageModal
    {
        public SecurityPasswordWalletView() : base(true, true)
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
