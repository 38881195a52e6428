/*
 * Drives the pending-payment screen. On its first appearance it reads the basket from
 * _paiementMobileService, builds the default payment method and the totals, and recalculates the
 * amount to pay whenever UseTel or GotTel change. CalculFinalPrice subtracts _valueTEL from the
 * basket total and broadcasts a TelSwitchOnPendingPaymentMsg when the switch is off or when that
 * amount covers the whole total. ValidatePayment picks the amount, restriction value and pay
 * reference from that state, calls ValidPayment and then GetBankingValidation, and pushes a
 * ResultPendingPaymentViewModel carrying the outcome. StopPurchase closes the modal after a yes/no
 * confirmation.
 */
using Bill.Core;
using Bill.Data;
using Bill.Extensions;
using Bill.Models.PaiementMobile;
using Bill.Services.PaiementMobile;
using Bill.Tools;
using Bill.Tools.Framework;
using Bill.UI.PaiementMobile.MethodesPaiement;
using VelraDor.Model;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.PendingPayment
{
    public class HomePendingPaymentViewModel: PaymentViewModelBase
    {
        #region Variables locales
        /// <summary>
        /// True only after CalculFinalPrice found, with UseTel on, that _valueTEL reaches or
        /// exceeds the total; it then blocks card selection and makes ValidatePayment send amount 0
        /// with no pay reference.
        /// </summary>
        private bool _useTelAndOverPrice;
        /// <summary>
        /// Empecher le chargement de la page quand on revient dessus.
        /// </summary>
        private bool _ignoreOnAppearing;

        /// <summary>
        /// Built once in OnAppearing from the pay method whose ref equals DefaultPayMethodRef;
        /// CalculFinalPrice sends it again in the message when the switch is off.
        /// </summary>
        private PaymentMethod _defaultPaymentMehod;
        private PendingPaymentInformations _pendingPayment;
        private PaymentMethod _selectedPaymentMethod;

        /// <summary>
        /// Valeur En TEL.
        /// </summary>
        private decimal _valueTEL;
        private bool _useTel;
        private string formatedTel;
        private bool _gotTel;
        private decimal _calculatedTotal;
        #endregion

        #region Variables Public
        /// <summary>
        /// Points at the most recently constructed instance, assigned in the constructor and not
        /// reset anywhere in this class.
        /// </summary>
        internal static HomePendingPaymentViewModel Current { get; private set; } = null;

        /// <summary>
        /// Raw basket kept from OnAppearing; SelectionCard and ValidatePayment read its pay
        /// methods, amount and restrictions.
        /// </summary>
        BasketInformation _basketInformation { get; set; }
        public PendingPaymentInformations PendingPaymentInformation
        {
            get => _pendingPayment;
            set => Set(() => PendingPaymentInformation, ref _pendingPayment, value);
        }
        public PaymentMethod SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set => Set(() => SelectedPaymentMethod, ref _selectedPaymentMethod, value);
        }
        public bool UseTel
        {
            get => _useTel;
            // Every assignment, even of an unchanged value, reruns CalculFinalPrice, which reads
            // PendingPaymentInformation, so that must already be loaded.
            set
            {
                Set(() => UseTel, ref _useTel, value);

                CalculFinalPrice();
            }
        }
        public string FormatedTel
        {
            get => formatedTel;
            set => Set(() => FormatedTel, ref formatedTel, value);
        }
        public bool GotTel
        {
            get => _gotTel;
            // As with UseTel, the recalculation runs on every set; OnAppearing sets GotTel to
            // whether _valueTEL is positive.
            set
            {
                Set(() => GotTel, ref _gotTel, value);

                CalculFinalPrice();
            }
        }
        public decimal CalculatedTotal
        {
            get { return _calculatedTotal; }
            // Only the change of FormatedCalcultatedTotal is raised, not of CalculatedTotal
            // itself; assigning an equal value raises nothing.
            set
            {
                if (_calculatedTotal != value)
                {
                    _calculatedTotal = value;
                    RaisePropertyChanged(nameof(FormatedCalcultatedTotal));
                    
                }
                
            }
        }

        public string FormatedCalcultatedTotal
        {
            // Formats CalculatedTotal with ToGalmetroPriceString(2, "€", false) and places it in
            // the PaiementMobile_PaiementAttente_PayerBouton format string.
            get => string.Format(TextResources.PaiementMobile_PaiementAttente_PayerBouton, CalculatedTotal.ToGalmetroPriceString(2, "€", false));
        }
        /// <summary>
        /// Each of these command getters builds a new command object on every read.
        /// </summary>
        public Command ValidatePaymentCommand => new Command(ValidatePayment);

        public Command StopPurchaseCmd => new CommandAsync(StopPurchase);

        public Command SelectionCardTappedCommand => new Command(() => SelectionCard());
        #endregion

        #region Constructeur
        public HomePendingPaymentViewModel()
        {
            // IsLoading starts true and is cleared only at the end of the first full load in
            // OnAppearing.
            Current = this;
            IsLoading = true;
        }
        #endregion

        #region Fonction Public

        public override void OnAppearing()
        {
            // Loads only once: later appearances, or any while _ignoreOnAppearing is set, skip the
            // whole block, including base.OnAppearing.
            if (!_ignoreOnAppearing && PendingPaymentInformation == null)
            {
                BasketInformation basketInformation = _paiementMobileService.GetBasketInformation();

                // With no basket the modal is popped and nothing else is loaded.
                if (basketInformation == null)
                {
                    DependencyService.Get<Services.NavigationService>().PopModal(clearPopupStack: false);
                    return;
                }

                // Single requires exactly one pay method whose ref matches DefaultPayMethodRef;
                // zero or several matches throw.
                _defaultPaymentMehod = new PaymentMethod(basketInformation.PayMethods.Single(card => card.PayMethodRef == basketInformation.DefaultPayMethodRef));
                PendingPaymentInformation = new PendingPaymentInformations(basketInformation);
                SelectedPaymentMethod = _defaultPaymentMehod;
                // Only the first restriction's MaxAmount is used, converted with BankingToDouble,
                // so PayMethodRestrictions must hold at least one entry.
                _valueTEL = basketInformation.PayMethodRestrictions[0].MaxAmount.BankingToDouble();
                _basketInformation = basketInformation;

                base.OnAppearing();

                // PendingPaymentInformation and _valueTEL are set before GotTel because its setter
                // runs CalculFinalPrice, which reads both.
                _useTelAndOverPrice = false;
                GotTel = _valueTEL > 0;
                FormatedTel = _valueTEL.ToGalmetroPriceString(2, "€", false);
                CalculFinalPrice();
                IsLoaded = true;


                IsLoading = false;
            }

        }
        #endregion


        #region Fonction Private
        /// <summary>
        /// Worked example with UseTel on: a Total of 20 and a _valueTEL of 5 give a CalculatedTotal
        /// of 15 and send no message. A Total of 5 with a _valueTEL of 8 sets the flag, leaves
        /// CalculatedTotal unchanged and sends IsActivate true with a "TEL" method. With UseTel
        /// off, CalculatedTotal becomes Total and IsActivate false is sent with the default method.
        /// </summary>
        private void CalculFinalPrice()
        {
            if (UseTel)
            {
                // A difference of exactly zero falls into the else branch, so an equal amount
                // counts as fully covered.
                if (PendingPaymentInformation.Total - _valueTEL > 0)
                {
                    _useTelAndOverPrice = false;
                    CalculatedTotal = PendingPaymentInformation.Total - _valueTEL;
                    return;
                }
                else
                {
                    _useTelAndOverPrice = true;
                    Messenger.Default.Send(new Tools.Messages.Msg.TelSwitchOnPendingPaymentMsg()
                    {
                        IsActivate = true,
                        PaymentMethod = new PaymentMethod("TEL", "mon_compte_carte_tormelia", App.AppContext.CurrentAccount.FirstName + " " + App.AppContext.CurrentAccount.LastName, TextResources.PaiementMobile_PaiementAttente_CarteTormelia, DateTime.Now)
                    });
                    return;
                }
            }
            else
            {
                _useTelAndOverPrice = false;

                CalculatedTotal = PendingPaymentInformation.Total;
            }

            // Reached only when UseTel is off, because both UseTel branches return before this
            // point.
            Messenger.Default.Send(new Tools.Messages.Msg.TelSwitchOnPendingPaymentMsg()
            {
                IsActivate = false,
                PaymentMethod = _defaultPaymentMehod
            });
        }
        /// <summary>
        /// Opens the card list only when more than one pay method exists and _valueTEL does not
        /// cover the total; the "FromPendantPayment" parameter is passed as the string "true".
        /// </summary>
        private void SelectionCard() => CallActionIfNetworkAsync(async () =>
        {
            if (!_useTelAndOverPrice && _basketInformation.PayMethods.Count > 1)
            {
                PaymentCardListViewModel viewModel = new PaymentCardListViewModel();
                viewModel.AddParameter("FromPendantPayment", "true");
                await NavigationService.Push(viewModel);
            }
        });
        /// <summary>
        /// Validates the basket, asks for banking validation only if that succeeds, maps the
        /// outcome onto a ResultPendingPaymentViewModel and pushes it.
        /// </summary>
        private void ValidatePayment() => CallActionIfNetworkAsync(async () =>
        {
            int restrictionValue = 0;
            int amount = _basketInformation.Amount;
            string payRef = null;

            // With UseTel on and full cover, it sends amount 0, restriction value = basket Amount
            // and no pay ref. With partial cover, it sends CalculatedTotal through
            // DoubleToBanking, restriction value = the first MaxAmount and the selected ref. With
            // UseTel off, it keeps the basket Amount, restriction value 0 and the selected ref.
            if (UseTel)
            {
                if (_useTelAndOverPrice)
                {
                    restrictionValue = _basketInformation.Amount;
                    amount = 0;
                    payRef = null;
                }
                else
                {
                    restrictionValue = _basketInformation.PayMethodRestrictions[0].MaxAmount;
                    amount = CalculatedTotal.DoubleToBanking();
                    payRef = SelectedPaymentMethod.PayMethodRef;
                }
            }
            else
            {
                payRef = SelectedPaymentMethod.PayMethodRef;
            }
            // _ignoreOnAppearing stays true across the ValidPayment await and is cleared just
            // before the result modal is pushed.
            _ignoreOnAppearing = true;
            VelraDor.EntryPoint.SdkResponse basketResponse = await _paiementMobileService.ValidPayment(_basketInformation, amount, restrictionValue, payRef);

            // IsLoading is raised on the UI thread after the basket call returns and lowered only
            // once the result modal has been pushed.
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsLoading = true;
            });

            ResultPendingPaymentViewModel modal = new ResultPendingPaymentViewModel();

            if (basketResponse.IsSuccess())
            {
                VelraDor.EntryPoint.SdkResponse response = await _paiementMobileService.GetBankingValidation();

                if (response.IsSuccess())
                {
                    modal.actualCase = ResultPendingPaymentViewModel.ResultCase.Success;
                }
                else
                {
                    // A bank rejection or an unreachable bank counts as Failed; any other failure
                    // is a TechnicalError.
                    switch (response.GetFailure())
                    {
                        case Failure.REJECTED_BY_THE_BANK:
                        case Failure.BANK_IS_UNREACHABLE:
                            modal.actualCase = ResultPendingPaymentViewModel.ResultCase.Failed;
                            break;
                        default:
                            modal.actualCase = ResultPendingPaymentViewModel.ResultCase.TechnicalError;
                            break;
                    }
                }
            }
            else
            {
                // fail is used only for the three failures tested below.
                PaiementMobileService.MessageFailure fail = PaiementMobileService.GetMessageFailure(basketResponse.GetFailure());

                // For these failures the custom message replaces the result title, and
                // IsCloseNavigation false makes closing go back in the navigation page instead of
                // popping the modal.
                if (basketResponse.GetFailure() == Failure.PENDING_PAYMENT_EXPIRED || basketResponse.GetFailure() == Failure.TEMPORARY_COMMAND_NOT_FOUND ||
                    basketResponse.GetFailure() == Failure.BASKET_EXPIRED)
                {
                    modal.customErrorText = fail.Message;
                    modal.IsCloseNavigation = false;
                }

                // Every basket failure ends as TechnicalError, with or without a custom message.
                modal.actualCase = ResultPendingPaymentViewModel.ResultCase.TechnicalError;
            }
            _ignoreOnAppearing = false;
            await NavigationService.Push(modal);
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsLoading = false;
            });
        });
        private async Task StopPurchase()
        {
            // The modal is closed only on a yes in the cancellation alert; a no leaves the page
            // open.
            if (await Application.Current.MainPage.DisplayAlert(TextResources.PaiementMobile_PopUpAnnulationPaiement_Titre, TextResources.PaiementMobile_PopUpAnnulationPaiement_Description, TextResources.Commun_PopUp_Oui, TextResources.Commun_PopUp_Non))
            {
                NavigationService.PopModal(clearPopupStack: false);
            }
        }
        #endregion
    }
}
