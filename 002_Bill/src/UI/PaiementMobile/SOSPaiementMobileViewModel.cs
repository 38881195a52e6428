/*
 * Backs a mobile-payment help screen with two commands: one dials a support number through the
 * device, the other opens a terms view model set to its mobile-payment FAQ case. Each command
 * property builds a new command on every read.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.UI.CGU;
using Bill.Services;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile
{
	public class SOSPaiementMobileViewModel : PaymentViewModelBase
	{

        public Command CallSupportCommand { get { return new Command(CallSupport); } }

        public CommandAsync GoToFaqCommand { get { return new CommandAsync(GoToFAQ); } }
             

        #region Methods

        private void CallSupport()
        {
          // The "tel:" scheme hands the number to the platform's dialer instead of a browser.
          Device.OpenUri(new Uri("tel:" + TextResources.PaiementMobile_SOS_Number));
        }
        
        private async Task GoToFAQ()
        {
            var viewModel = new TermsAndCondtionsViewModel();
            // The case travels as the enum member's name string under the "case" key.
            viewModel.AddParameter("case", TermsAndCondtionsViewModel.TermsCase.FAQ_PM.ToString());
            NavigationService.Push(viewModel, NavigationService.NavigationOptions.Default);
                   }


        #endregion
    }
}
