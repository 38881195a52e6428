/*
 * Shows the user's saved payment methods and lets them add, delete, pick a favourite or, when
 * opened from a pending payment, select one. OnAppearing resets the page state and starts Load,
 * which fetches the list from _paiementMobileService into ListPaymentCard and then reads the
 * navigation Parameters to set IsFromPendingPayment and IsPopModalNedded. Those two flags later
 * decide what SelectPayment does and how Back leaves the page. Modify mode has no flag of its own:
 * it is kept as ModifyButtonText holding one of two resource strings, plus a ModifyModeActivate
 * flag on each card that ModifyTouched switches one card at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Core.Collections;
using Bill.Data;
using Bill.Extensions;
using Bill.Models.PaiementMobile;
using Bill.Services;
using Bill.Tools.Framework;
using Bill.UI.PaiementMobile.PendingPayment;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.MethodesPaiement
{
    public class PaymentCardListViewModel : PaymentViewModelBase
    {
        #region Constants
        /// <summary>
        /// Keys that Load looks for in Parameters; a parameter with either key and any non-blank
        /// value turns the matching flag on.
        /// </summary>
        public const string FromPendingPaymentKey = "FromPendantPayment";
        public const string IsPopModalNeededKey = "IsPopModalNeededKey";
        #endregion

        #region Fields
        private bool _noPaymentMethods;
        private bool _isFromPendingPayment;
        private bool _isPopModalNedded;
        private string _modifyButtonText;
        #endregion

        #region Commands
        /// <summary>
        /// These are expression-bodied, so each read of a command property builds a new command
        /// object.
        /// </summary>
        public Command RefreshCommand => new CommandAsync(Refresh);
        public Command AddPaymentCardCommand => new Command(AddPaymentCard);
        public Command ModifyButtonCommand => new CommandAsync(() => ModifyTouched());
        public Command<PaymentMethod> ChangeFavoritePaymentCardCommand => new Command<PaymentMethod>(e => ChangeFavoritePaymentCard(e));
        public Command<PaymentMethod> DeleteCardCommand => new Command<PaymentMethod>(e => DeleteCard(e));
        public Command<PaymentMethod> SelectPaymentCardCommand => new Command<PaymentMethod>(e => SelectPayment(e));
        public Command<PaymentMethod> EditPaymentCardCommand => new Command<PaymentMethod>(e => EditPayment(e));
        public Command BackCommand => new CommandAsync(Back);
        #endregion

        #region Properties
        public ObservableRangeCollection<PaymentMethod> ListPaymentCard { get; set; } = new ObservableRangeCollection<PaymentMethod>();
        public bool NoPaymentMethods
        {
            get => _noPaymentMethods;
            set
            {
                // CanModify is computed from this flag, so a change here also raises CanModify.
                if (Set(() => NoPaymentMethods, ref _noPaymentMethods, value))
                {
                    RaisePropertyChanged(nameof(CanModify));
                }
            }
        }
        public bool IsFromPendingPayment
        {
            get => _isFromPendingPayment;
            set
            {
                if (Set(() => IsFromPendingPayment, ref _isFromPendingPayment, value))
                {
                    RaisePropertyChanged(nameof(CanModify));
                }
            }
        }

        public bool IsPopModalNedded
        {
            get => _isPopModalNedded;
            set => Set(() => IsPopModalNedded, ref _isPopModalNedded, value);
        }
        /// <summary>
        /// Example: a list opened from a pending payment, or an empty list, gives false.
        /// </summary>
        public bool CanModify => !IsFromPendingPayment && !NoPaymentMethods;
        public string ModifyButtonText
        {
            get => _modifyButtonText;
            set => Set(() => ModifyButtonText, ref _modifyButtonText, value);
        }
        /// <summary>
        /// True only while the button shows the cancel text, that is, while ModifyTouched has
        /// switched the cards into modify mode.
        /// </summary>
        public bool IsModifyMode => ModifyButtonText == TextResources.PaiementMobile_SelectionCarte_AnnulerTexte;
        #endregion

        /// <summary>
        /// Clears modify mode on every card before leaving. IsPopModalNedded, set by Load from
        /// Parameters, decides between closing a modal and going back in the navigation page.
        /// </summary>
        private async Task Back()
        {
            foreach (var item in ListPaymentCard)
            {
                item.ModifyModeActivate = false;
            }
            if (_isPopModalNedded)
            {
                NavigationService.PopModal();
            }
            else
            {
                await NavigationService.PopBackInNavigationPage();
            }
        }

        #region Methods
        /// <summary>
        /// Load calls this at the end of every load, so a reload leaves modify mode. ModifyTouched
        /// is not awaited here, so the staggered switching goes on after this returns.
        /// </summary>
        public void CloseModifyModeIfNeeded()
        {
            if (ModifyButtonText == TextResources.PaiementMobile_SelectionCarte_AnnulerTexte)
            {
                ModifyTouched();
            }
        }
        /// <summary>
        /// Toggles modify mode. While the button shows the modify text, it switches to the cancel
        /// text and turns on each card not yet on, in list order. Any other text, including null
        /// before OnAppearing, takes the else branch and turns cards off.
        /// </summary>
        public async Task ModifyTouched()
        {
            bool newValue;
            string s;
            List<PaymentMethod> paymentViewModels;
            if (ModifyButtonText == TextResources.PaiementMobile_SelectionCarte_ModifierTexte)
            {
                s = TextResources.PaiementMobile_SelectionCarte_AnnulerTexte;
                newValue = true;
                paymentViewModels = ListPaymentCard.Where(k => k.ModifyModeActivate == false).ToList();
            }
            else
            {
                s = TextResources.PaiementMobile_SelectionCarte_ModifierTexte;
                newValue = false;
                // Cards are turned off last to first, the reverse of the order they were turned
                // on.
                paymentViewModels = ListPaymentCard.Where(k => k.ModifyModeActivate == true).Reverse().ToList();
            }
            ModifyButtonText = s;
            foreach (var item in paymentViewModels)
            {
                item.ModifyModeActivate = newValue;
                // The wait comes after every card, including the last. With three cards to switch,
                // the call takes about 300 ms to finish.
                await Task.Delay(100);
            }
        }

        #region Action buttons
        private void DeleteCard(PaymentMethod card)
        {
            // A second delete is ignored while IsLoading is true. Load also sets that flag, so a
            // delete is also ignored during any load.
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;
            CallActionIfNetworkAsync(async delegate
            {
                // IsLoading is reset whatever the outcome, so a failed delete does not block
                // later deletes.
                try
                {
                    // Only when the service reports success is the card removed locally and the
                    // list then fetched again. A false result changes nothing but IsLoading.
                    if (await _paiementMobileService.DeletePaymentMethod(card.PayMethodRef))
                    {
                        ThreadHelper.InvokeOnUIThread(delegate
                        {
                            IsLoading = false;
                            ListPaymentCard.Remove(card);
                        });
                        await Load();
                    }
                }
                finally
                {
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                }
            });
        }
        #endregion

        #region Methods life cycle
        /// <summary>
        /// Runs on every appearance. IsFromPendingPayment is cleared here and set again by Load
        /// from Parameters. Load is started without being awaited.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            ModifyButtonText = TextResources.PaiementMobile_SelectionCarte_ModifierTexte;
            IsFromPendingPayment = false;
            IsLoading = true;
            Load().FireAndForget();
        }
        #endregion

        #region Methods
        private Task Refresh()
        {
            IsRefreshing = true;

            // ContinueWith runs whether Load completes or faults, so IsRefreshing is cleared even
            // when fetching the list throws.
            return Load().ContinueWith(task => ThreadHelper.InvokeOnUIThread(() => IsRefreshing = false));
        }

        private async Task Load()
        {
            // The UI updates are posted to the UI thread because Load continues after awaits and
            // may not be on it.
            ThreadHelper.InvokeOnUIThread(delegate
            {
                IsLoading = true;
                IsLoaded = false;
            });

            var list = await _paiementMobileService.GetPaymentMethodsAsync();

            List<PaymentMethod> paymentsMethods = list;
            ThreadHelper.InvokeOnUIThread(delegate
            {
                // The collection is replaced only when IsEqualWith reports a difference from the
                // fetched list. Otherwise the existing card objects, with their ModifyModeActivate
                // flags, stay in place.
                if (!ListPaymentCard.ToList().IsEqualWith(paymentsMethods))
                {
                    ListPaymentCard.ReplaceRange(paymentsMethods);
                }

                if (ListPaymentCard.Count == 0)
                {
                    NoPaymentMethods = true;
                }
                else
                {
                    NoPaymentMethods = false;
                }

                IsRefreshing = false;
                IsLoading = false;
                IsLoaded = true;

                // Each flag is only ever set to true here; neither is cleared in Load.
                if (!string.IsNullOrWhiteSpace(Parameters?.FirstOrDefault(parameter =>
                    parameter.Key == PaymentCardListViewModel.FromPendingPaymentKey)?.Value))
                {
                    IsFromPendingPayment = true;
                }

                if (!string.IsNullOrWhiteSpace(Parameters?.FirstOrDefault(parameter =>
                    parameter.Key == PaymentCardListViewModel.IsPopModalNeededKey)?.Value))
                {
                    IsPopModalNedded = true;
                }

                // Notification registration needs both the PaiementMobileFull feature and at least
                // one payment method.
                if (Features.IsFeatureActive(Features.Feature.PaiementMobileFull))
                {
                    if (!NoPaymentMethods)
                    {
                        DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.PaiementMobile);
                    }
                }

                CloseModifyModeIfNeeded();
            });

            // The wallet state is fetched after the list and its result is not used here. Its
            // errors are logged and swallowed, so they do not fail Load. An error from
            // GetPaymentMethodsAsync does propagate to the caller.
            try
            {
                await _paiementMobileService.GetWalletStateAsync();
            }
            catch (Exception e)
            {
                Logger.WriteLog($"GetWalletState error {e}");
            }
        }

        private void ChangeFavoritePaymentCard(PaymentMethod paymentCard)
        {
            CallActionIfNetworkAsync(async delegate
            {
                // Expired cards are skipped with no feedback. For valid ones the list is reloaded
                // so the new favourite shows.
                if (!paymentCard.IsExpired)
                {
                    Device.BeginInvokeOnMainThread(() => IsLoading = true);
                    await _paiementMobileService.ChangeMyFavoritePaymentMethod(paymentCard);
                    await Load();
                    Device.BeginInvokeOnMainThread(() => IsLoading = false);
                }
            });
        }

        /// <summary>
        /// Does nothing unless the page was opened from a pending payment. In that case it writes
        /// the choice into HomePendingPaymentViewModel.Current and goes back without awaiting the
        /// navigation.
        /// </summary>
        private void SelectPayment(PaymentMethod paymentMethod)
        {
            if (!IsFromPendingPayment)
            {
                return;
            }

            HomePendingPaymentViewModel.Current.SelectedPaymentMethod = paymentMethod;

            NavigationService.PopBackInNavigationPage();
        }

        /// <summary>
        /// Only writes a log line; the card is not changed.
        /// </summary>
        private void EditPayment(PaymentMethod paymentMethod)
        {
            Logger.WriteLog("*** EDIT PAYMENT ***");
        }

        /// <summary>
        /// Clears modify mode on every card, asks the service for the address of the add-card page,
        /// and opens AddPaymentCardViewModel modally only when that address is non-empty. IsLoading
        /// is cleared once the push call returns.
        /// </summary>
        private void AddPaymentCard()
        {
            CallActionIfNetworkAsync(async () =>
            {
                Device.BeginInvokeOnMainThread(() => IsLoading = true);

                // to hide modify button in UI
                foreach (var item in ListPaymentCard)
                {
                    item.ModifyModeActivate = false;
                }

                var url = await _paiementMobileService.GetPaymentAddingUrl();
                if (!string.IsNullOrEmpty(url))
                {
                    await NavigationService.PushModal(new AddPaymentCardViewModel(url), true, false);
                }

                Device.BeginInvokeOnMainThread(() => IsLoading = false);
            });
        }
        #endregion
        #endregion
    }
}
