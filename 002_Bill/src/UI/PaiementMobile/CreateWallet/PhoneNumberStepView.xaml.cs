/*
 * Handles the phone-number step of a wallet-creation modal. While shown, it focuses the
 * PhoneNumberEntry when the default messenger sends a request, and reruns that entry's validation
 * when the view model raises CheckPhoneNumberForChangeIndex; leaving the entry applies the view
 * model's phone check as its custom validation.
 */
using System;
using Bill.Behaviors;
using Bill.Controls.Form;
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Tools;
using Bill.Tools.Messages;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneNumberStepView : PageModal
    {
        public PhoneNumberStepView() : base(true, true)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Registered on each appearance and undone in OnDisappearing, so only a visible page
            // takes focus requests.
            Messenger.Default.Register<NeedFocusOnElementMsg>(this, FocusOnEntry);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            PhoneNumberStepViewModel viewModel = (PhoneNumberStepViewModel)BindingContext;
            // Removing first keeps a single subscription if the same view model is bound again.
            viewModel.CheckPhoneNumberForChangeIndex -= ViewModel_CheckPhoneNumberForChangeIndex;
            viewModel.CheckPhoneNumberForChangeIndex += ViewModel_CheckPhoneNumberForChangeIndex;
        }

        void ViewModel_CheckPhoneNumberForChangeIndex(object sender, EventArgs e)
        {
            PhoneNumberEntry.CheckValidationAndUpdateView();
        }

        private void FocusOnEntry(NeedFocusOnElementMsg message)
        {
            PhoneNumberEntry.Focus();
        }

        protected override void OnDisappearing()
        {
            // Drops all of this page's messenger registrations, including the focus handler.
            Messenger.Default.Unregister(this);
        }

        public void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            PhoneNumberStepViewModel viewModel = (PhoneNumberStepViewModel)BindingContext;
            PhoneNumberEntry.CustomValidation = viewModel.ValidPhoneNumber();
        }
    }
}
