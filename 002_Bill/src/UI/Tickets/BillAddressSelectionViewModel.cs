/*
 * View model for a page that shows the billing address stored for a ticket's store and sends a
 * bill request for that ticket. Appearing triggers LoadAsync, which fetches the address through
 * the cache service, and a BillingAddressChanged message can replace it later. The request command
 * is enabled only while an address exists whose email passes MailHelper.Validate, and it is
 * re-checked whenever the address is set or one of its properties changes. RequestBill checks the
 * network and the required fields, then asks for confirmation before CreateBill sends the request.
 * When the ticket is billed, CreateBill removes the item-selection and ticket-detail views from
 * the tab stack.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.Services;
using Bill.Models.Tickets;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Tickets
{
    public class BillAddressSelectionViewModel : ViewModelExtended
    {
        public BillAddressSelectionViewModel(TicketDetail t) : base(StatisticsInfo.Modules.Tickets)
        {
            // The command is created first because the BillAddress setter and the PropertyChanged
            // handler both call ChangeCanExecute on it.
            RequestBillCommand = new Command(RequestBill, CanRequestBill);

            TicketFull = t;
            PageSubTitle = string.Format(TextResources.Ticket_SelectionAdresse_SousTitreVue, TicketFull.TicketDate.ToFormattedShortDate());

            PageHasBackButton = true;

            // The registration lasts from construction until OnDisappearing unregisters it, and
            // assigning through the setter re-evaluates the request command.
            Messenger.Default.Register<BillingAddressChanged>(this, obj =>
            {
                BillAddress = obj.BillAddress;
                RaisePropertyChanged("BillAddress");
            });
        }

        public Command RequestBillCommand { get; }
        /// <summary>
        /// Each read of this property builds a new CommandAsync instance.
        /// </summary>
        public CommandAsync ChangeBillAddressCommand => new CommandAsync(ChangeBillAddress);

        public string PageSubTitle { get; set; }

        public TicketDetail TicketFull { get; set; }

        private bool _pageHasBackButton = true;

        public bool PageHasBackButton
        {
            get { return _pageHasBackButton; }
            set { Set(() => PageHasBackButton, ref _pageHasBackButton, value); }
        }

        public Coordonnees _billAddress;

        public Coordonnees BillAddress
        {
            get { return _billAddress; }
            set
            {
                // Set returns true only when the value actually changed, so the command is
                // re-evaluated only then.
                if (Set(() => BillAddress, ref _billAddress, value))
                    RequestBillCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Raised by the address object itself, so editing a field such as the email re-runs
        /// CanRequestBill.
        /// </summary>
        void BillAddressPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RequestBillCommand.ChangeCanExecute();
        }

        private bool CanRequestBill()
        {
            return BillAddress != null && MailHelper.Validate(BillAddress.BillEmail);
        }

        public override Task OnAppearingAsync()
        {
            return LoadAsync();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);

            Messenger.Default.Unregister(this);
        }

        public async Task LoadAsync()
        {
            IsLoading = true;
            var payload = new CoordonneesPayload {TicketStoreId = TicketFull.TicketStoreId};
            // A null result leaves the previously held address in place.
            var coordonnees = await DependencyService.Get<CRCCacheService>().FetchAsync<Coordonnees>(new ServiceDescriptor(ServiceDescriptor.GET_ADDRESS_BILLING, payload), ViewModelCancellationToken);
            if (coordonnees != null)
            {
                BillAddress = coordonnees;
                // Removing before adding keeps a single subscription when LoadAsync runs on each
                // appearing and the same instance comes back; removing an absent handler does
                // nothing.
                BillAddress.PropertyChanged -= BillAddressPropertyChanged;
                BillAddress.PropertyChanged += BillAddressPropertyChanged;
            }
            IsLoading = false;
            IsLoaded = true;
        }

        private Task ChangeBillAddress()
        {
            // With no address loaded there is nothing to edit, so the returned task is already
            // complete.
            if (BillAddress == null)
                return Task.CompletedTask;
            return NavigationService.PushModal(new BillAddressFormViewModel(BillAddress) {PageSubTitle = PageSubTitle}, true);
        }

        private void RequestBill()
        {
            // Connectivity is checked before the fields, so an offline user sees only the network
            // error.
            if (!IsNetworkConnected)
            {
                MessageHelper.DisplayError(TextResources.Ticket_SelectionAdresse_TitreEnvoisPopUp, TextResources.Ticket_SelectionAdresse_PasInternet);
                return;
            }
            // A postal code must be exactly five characters: "7500" fails the length check and
            // shows the incomplete-address error.
            if (!string.IsNullOrEmpty(BillAddress.BillCity) && BillAddress.BillCP != null && 
                BillAddress.BillCP.Length == 5 && !string.IsNullOrEmpty(BillAddress.BillName) && 
                (!string.IsNullOrEmpty(BillAddress.BillEmail)))
            {
                //attrape @ et toutes extensions à partir du moment ou il y a un POINT
                Regex regex = new Regex("\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z", RegexOptions.IgnoreCase);

                if (regex.IsMatch(BillAddress.BillEmail))
                {
                    MessageHelper.DisplayConfirmation(TextResources.Ticket_SelectionAdresse_TitreValidationPopUp, BillAddress.BillEmail,
                        response =>
                        {
                            // Only a positive answer sends the request, and it runs without being
                            // awaited inside the dialog callback.
                            if (response)
                                CreateBill().FireAndForget();
                        });
                }
                else
                {
                    MessageHelper.DisplayError(TextResources.Ticket_SelectionAdresse_TitreErreurPopUp, TextResources.Ticket_SelectionAdresse_EmailInvalide);
                }
            }
            else
            {
                MessageHelper.DisplayError(TextResources.Ticket_SelectionAdresse_TitreErreurPopUp, TextResources.Ticket_SelectionAdresse_Incomplet);
            }

        }

        private async Task CreateBill()
        {
            // From here on, edits to the address no longer re-evaluate the command until LoadAsync
            // subscribes again.
            BillAddress.PropertyChanged -= BillAddressPropertyChanged;

            var ticket = new RequestBillTicketDetails {TicketId = TicketFull.TicketId, TicketStoreId = TicketFull.TicketStoreId, TicketDate = TicketFull.TicketDate};

            IsLoading = true;
            // The back button is hidden while the request runs, and the finally block restores it
            // even if the fetch throws.
            PageHasBackButton = false;
            RequestBill result = null;
            try
            {
                var payload = new RequestBillPayload {RequesterInformation = BillAddress, Ticket = ticket, FullBilling = TicketFull.FullBilling, ItemsToBill = TicketFull.ItemsToBeBilled};
                result = await DependencyService.Get<CRCCacheService>().FetchAsync<RequestBill>(new ServiceDescriptor(ServiceDescriptor.REQUEST_BILL, payload), ViewModelCancellationToken);
            }
            finally
            {
                IsLoading = false;
                PageHasBackButton = true;
            }
            // A null result closes no dialog and shows no message.
            if (result != null)
            {
                if (result.Billed)
                {
                    MessageHelper.DisplayInformation(TextResources.Ticket_SelectionAdresse_TitreEnvoisPopUp, TextResources.Ticket_SelectionAdresse_DejaEnvoyer, () =>
                    {
                        // ToList takes a snapshot, so removing views does not change the list
                        // being searched; each type is matched exactly and only its first instance
                        // is removed.
                        var toBeRemoved = NavigationService.GetTabControlStack().ToList();
                        if (toBeRemoved != null)
                        {
                            var billItemsSelectionView = toBeRemoved.Where(view => view.GetType() == typeof(BillItemsSelectionView)).FirstOrDefault();
                            if (billItemsSelectionView != null)
                                NavigationService.RemoveViewFromTabControl(billItemsSelectionView);
                            var ticketDetailView = toBeRemoved.Where(view => view.GetType() == typeof(TicketDetailView)).FirstOrDefault();
                            if (ticketDetailView != null)
                                NavigationService.RemoveViewFromTabControl(ticketDetailView);
                        }
                        // Listeners learn that a bill was added before this view is popped from
                        // the tab control.
                        Messenger.Default.Send(new TicketBillAdded());
                        NavigationService.PopViewFromTabControl();
                    });
                }
                else
                {
                    // When Billed is false the user is told to retry and the page stays open.
                    MessageHelper.DisplayInformation(TextResources.Ticket_SelectionAdresse_TitreEnvoisPopUp, TextResources.Ticket_SelectionAdresse_ReessayerPopUp);
                }
            }
        }
    }
}
