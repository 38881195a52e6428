/*
 * Holds the outcome of a pending payment and turns it into the title text and image name shown on
 * the result page. HomePendingPaymentViewModel fills actualCase, customErrorText and
 * IsCloseNavigation before pushing it. CloseModalCommand closes the page either by going back in
 * the navigation page or by popping the modal.
 */
using Bill.Core;
using Bill.Data;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.PendingPayment
{
    public class ResultPendingPaymentViewModel : PaymentViewModelBase
    {

        public enum ResultCase
        {
            Success,
            TechnicalError,
            Failed,
        }

        /// <summary>
        /// actualCase and customErrorText are plain fields with no change notification;
        /// ValidatePayment sets them before the view model is pushed.
        /// </summary>
        public ResultCase actualCase;

        public string customErrorText;

        public string TitleCase
        {
            get
            {
                // A non-blank customErrorText overrides the title for every case, while ImageCase
                // ignores it.
                if (!string.IsNullOrWhiteSpace(customErrorText))
                {
                    return customErrorText;
                }

                switch (actualCase)
                {
                    case ResultCase.Success:
                        return "Paiement accepté";
                    case ResultCase.TechnicalError:
                        return "Echec de la transaction";
                    case ResultCase.Failed:
                        return "Paiement refusé";
                    default:
                        return "";
                }

            }
        }
        public string ImageCase
        {
            get
            {
                switch (actualCase)
                {
                    case ResultCase.Success:
                        return "PM_ecranPaiement_paiement_reussi";
                    case ResultCase.TechnicalError:
                        return "PM_ecranPaiement_transaction_echoue";
                    case ResultCase.Failed:
                        return "PM_ecranPaiement_paiement_refuse";
                    default:
                        return "";
                }
            }
        }


        public Command CloseModalCommand => new CommandAsync(async () => await CloseModal());

        private async Task CloseModal()
        {
            // IsCloseNavigation defaults to true, which pops the modal; false goes back through
            // PopBackInNavigationPage instead.
            if (!IsCloseNavigation)
            {
                await NavigationService.PopBackInNavigationPage();
            }
            else
            {
                NavigationService.PopModal(clearPopupStack: false);
            }
        }

        public bool IsCloseNavigation { get; set; } = true;

    }
}
