/*
 * Code-behind for a modal page that listens, while shown, for messages switching the pending
 * payment method and animates the change. OnAppearing resets the tracked state and registers the
 * handler, and OnDisappearing removes it. SwitchAnimation slides the logo and info block off one
 * side, swaps the view model's method, moves both views to the other side and slides them back,
 * keeping switchTel disabled meanwhile.
 */
using Bill.Controls;
using Bill.Controls.Navigation;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.PendingPayment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePendingPaymentView : PageModal
    {
        #region Property
        /// <summary>
        /// Last IsActivate value applied; a message carrying the same value is ignored.
        /// </summary>
        bool telActivated = false;
        const int TranslationValue = 500;
        #endregion

        public HomePendingPaymentView() : base(true, true)
        {
            InitializeComponent();
        }

        #region Override
        protected override void OnAppearing()
        {
            base.OnAppearing();
            telActivated = false;
            Messenger.Default.Register<TelSwitchOnPendingPaymentMsg>(this, (switchOnPendingPaymentEvent) =>
            {
                // The returned task is discarded, so the handler returns before the animation
                // ends.
                var unused = SwitchAnimation(switchOnPendingPaymentEvent);
            });
        }

        async Task SwitchAnimation(TelSwitchOnPendingPaymentMsg switchOnPendingPaymentEvent)
        {
            if (switchOnPendingPaymentEvent.IsActivate == telActivated)
                return;
            telActivated = switchOnPendingPaymentEvent.IsActivate;
            switchTel.IsEnabled = false;
            // Throws InvalidCastException if BindingContext is another type.
            HomePendingPaymentViewModel viewmodel = (HomePendingPaymentViewModel)BindingContext;
            // With IsActivate true, the views slide out to +500, jump to -500 and slide back to 0,
            // entering from the left; false mirrors this.
            double endPostion = switchOnPendingPaymentEvent.IsActivate ? TranslationValue : -TranslationValue;
            double startPostion = switchOnPendingPaymentEvent.IsActivate ? -TranslationValue : TranslationValue;
            await Task.WhenAll(
                PaymentLogo.TranslateTo(endPostion, 0, 250, Easing.SinIn), 
                StackInfo.TranslateTo(endPostion, 0, 250, Easing.SinIn));
            // Hidden before the jump so the repositioning is not seen.
            PaymentLogo.IsVisible = false;
            StackInfo.IsVisible = false;
            PaymentLogo.TranslationX = startPostion;
            StackInfo.TranslationX = startPostion;

            viewmodel.SelectedPaymentMethod = switchOnPendingPaymentEvent.PaymentMethod;
            // The expiration label is shown for every method except "TEL".
            ExpirationLabel.IsVisible = (switchOnPendingPaymentEvent.PaymentMethod.PayMethodRef != "TEL");
            PaymentLogo.IsVisible = true;
            StackInfo.IsVisible = true;
            await Task.WhenAll(
                PaymentLogo.TranslateTo(0, 0, 250, Easing.SinOut), 
                StackInfo.TranslateTo(0, 0, 250, Easing.SinOut));
            switchTel.IsEnabled = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Drops this page's registrations, so no switch is handled until it appears again.
            Messenger.Default.Unregister(this);
        }
        #endregion
    }
}
