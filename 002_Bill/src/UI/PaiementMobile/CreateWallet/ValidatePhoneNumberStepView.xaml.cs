/*
 * Code-behind for a modal page which, once shown, listens on the default messenger for focus
 * requests and answers each by moving focus to the phone code entry.
 */
using Bill.Data;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidatePhoneNumberStepView : Controls.Navigation.PageModal
    {
        public ValidatePhoneNumberStepView() : base(true, false)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Messenger.Default.Register<NeedFocusOnElementMsg>(this, FocusOnEntry);
        }

        /// <summary>
        /// The message's content is ignored; any request focuses the same entry.
        /// </summary>
        private void FocusOnEntry(NeedFocusOnElementMsg message)
        {
            PhoneCodeEntry.Focus();
        }
    }
}
