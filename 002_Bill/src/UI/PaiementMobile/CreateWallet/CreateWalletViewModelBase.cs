using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    /// <summary>
    /// Base class for the wallet creation steps. It provides a cancel action that asks for
    /// confirmation first.
    /// </summary>
    public abstract class CreateWalletViewModelBase : PaymentViewModelBase
    {
        public const string FirstNameKey = "FirstNameKey";
        public const string LastNameKey = "LastNameKey";
        public const string EmailKey = "EmailKey";
        public const string BirthdayKey = "BirthdayKey";
        public const string PhoneNumberKey = "PhoneNumberKey";

        /// <summary>
        /// Command that occurs when an user stops wallet creation 
        /// </summary>
        public Command StopCreationAccountCmd => new CommandAsync(() => StopCreationAccount());

        /// <summary>
        /// Execute the command of stop creation of account if yes anwser is selected
        /// </summary>
        async Task StopCreationAccount()
        {
            // Only a "yes" answer leaves the flow. Choosing "no" keeps the user on the current
            // step with nothing changed.
            if (await Application.Current.MainPage.DisplayAlert(TextResources.PaiementMobile_CreationCompte_TitreAnnulation,
                                                            TextResources.PaiementMobile_CreationCompte_DescriptionAnnulation,
                                                            TextResources.Commun_PopUp_Oui, TextResources.Commun_PopUp_Non))
            {
                // Wallet creation runs as a modal, so cancelling pops it without animation.
                this.NavigationService.PopModal(false, true, null);
            }
        }       
    }
}
