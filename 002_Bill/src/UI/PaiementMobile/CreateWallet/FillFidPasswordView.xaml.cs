/*
 * A modal page that, once shown, waits for focus-request messages and then puts keyboard focus on
 * its fidelity card password entry.
 */
using Bill.Controls.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Bill.Tools.Messages.Msg;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FillFidPasswordView : PageModal
    {
        public FillFidPasswordView() : base()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Registration happens on every appearance, with this page as the recipient.
            Messenger.Default?.Register<NeedFocusOnElementMsg>(this,FocusOnEntry);
        }

        private void FocusOnEntry(NeedFocusOnElementMsg obj)
        {
            // Runs for any NeedFocusOnElementMsg, whatever its content.
            this.FidelityCardPasswordEntry.Focus();
        }
    }
}
