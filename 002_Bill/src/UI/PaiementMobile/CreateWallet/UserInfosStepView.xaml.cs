/*
 * A modal page slides a terms panel over its user-info form and back, driven by events from its
 * view model. Whenever the form's height changes, the panel is moved 200 units below it, out of
 * view. Open and close events set IsCGUOpen and animate the panel over 250 ms, and a further event
 * revalidates the email entry.
 */
using System;
using Bill.Controls;
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    public partial class WalletUserInfosView : PageModal
    {
        private WalletUserInfosViewModel _viewModel;

        public WalletUserInfosView() : base(true, true)
        {
            InitializeComponent();

            RootUserInfo.PropertyChanged += RootUserInfo_PropertyChanged;
        }

        private void RootUserInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //sets the PCU bottom at the bottom, maybe this is a bit hacky but it works
            if (e.PropertyName == HeightProperty.PropertyName)
            {
                // For example, a form height of 600 puts the panel at TranslationY 800.
                CGUPart.TranslationY = RootUserInfo.Height + 200;
            }
        }
        
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _viewModel = (WalletUserInfosViewModel)BindingContext;
            _viewModel.TriggerManualVerificationEmail += ViewModel_TriggerManualVerificationEmail;
            _viewModel.TriggerCloseCguTransition += ViewModel_TriggerTransition;
            _viewModel.TriggerOpenCguTransition += ViewModel_TriggerOpenCguTransition;
        }

        private void ViewModel_TriggerOpenCguTransition(object sender, EventArgs e)
        {
            _viewModel.IsCGUOpen = true;
            // The animation is not awaited, so IsCGUOpen changes before the slide ends.
            CGUPart.TranslateTo(0, 0, 250, Easing.SinIn);
        }

        private void ViewModel_TriggerTransition(object sender, EventArgs e)
        {
            _viewModel.IsCGUOpen = false;
            // The panel slides back to the same offset the height handler uses.
            CGUPart.TranslateTo(0, RootUserInfo.Height + 200, 250, Easing.SinIn);
        }
        
        private void ViewModel_TriggerManualVerificationEmail(object sender, EventArgs e)
        {
            EntryEmail.CheckValidationAndUpdateView();
        }
    }
}
