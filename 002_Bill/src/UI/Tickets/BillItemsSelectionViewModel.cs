/*
 * Builds a selectable list from a ticket's unbilled items followed by its billed items, and gives
 * each one a label with a quantity prefix. The user picks which unbilled items to bill: tapping or
 * select-all only changes items flagged NotBilled, while clearing resets every item. RequestBill
 * copies the selected items into the ticket's ItemsToBeBilled. When the network is connected and
 * at least one item is selected, it pushes the address selection step with the same TicketDetail;
 * otherwise it shows an information message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Bill.Models.Tickets;
using Bill.Helpers;
using Bill.Services.Statistics;
using Xamarin.Forms;
using Bill.Extensions;
using Bill.Data;
using static Bill.Services.NorlavexService;

namespace Bill.UI.Tickets
{
    public class BillItemsSelectionViewModel : ViewModelExtended
    {
        #region Binded properties

        public string PageSubTitle { get; set; }

        public TicketDetail TicketFull { get; set; }

        /// <summary>
        /// A new Command instance is created on every read of this property, and the same applies
        /// to the other command properties.
        /// </summary>
        public Command RequestBillCommand
        {
            get
            {
                return new Command(RequestBill);
            }
        }

        public Command<Article> ChangeIsSelectedCommand
        {
            get
            {
                return new Command<Article>(ChangeIsSelected);
            }
        }

        public ICommand ToggleSelectionCommand
        {
            get
            {
                return new Command(ToggleSelection);
            }
        }

        private List<Article> _ticketItemsList;

        public List<Article> TicketItemsList
        {
            get
            {
                return _ticketItemsList;
            }
            set
            {
                Set(() => TicketItemsList, ref _ticketItemsList, value);
            }
        }
        #endregion

        public BillItemsSelectionViewModel(TicketDetail t) : base(StatisticsInfo.Modules.Tickets, TrackView.None)
        {
            TicketFull = t;
            TicketFull.FullBilling = false;

            TicketItemsList = new List<Article>();

            // Unbilled items are added first, so they appear above the billed ones in the list.
            foreach (Article ticketiTem in TicketFull.UnbilledItems)
            {
                ticketiTem.NotBilled = true;
                // The prefix is added only when the quantity is above one: quantity 3 of "Coffee"
                // gives "3X Coffee", while quantity 1 gives just "Coffee".
                ticketiTem.ItemTextWithQuantity = (ticketiTem.ItemQuantity > 1 ?
                                                    ticketiTem.ItemQuantity + "X " : string.Empty)
                                                    + ticketiTem.ItemText;
                TicketItemsList.Add(ticketiTem);
            }

            foreach (Article ticketiTem in TicketFull.BilledItems)
            {
                // Setting this flag to false makes ChangeIsSelected and SelectAllUnbilledItems
                // leave the item unselected.
                ticketiTem.NotBilled = false;
                ticketiTem.ItemTextWithQuantity = (ticketiTem.ItemQuantity > 1 ?
                                                    ticketiTem.ItemQuantity + "X " : string.Empty)
                                                    + ticketiTem.ItemText;
                TicketItemsList.Add(ticketiTem);
            }

            PageSubTitle = string.Format(TextResources.Ticket_SelectionElement_DateTicket, TicketFull.TicketDate.ToFormattedShortDate());
            IsLoaded = true;
        }

        void ChangeIsSelected(Article article)
        {
            // Taps on items that are already billed are ignored, so their selection state never
            // changes here.
            if (article.NotBilled)
                article.IsSelected = !article.IsSelected;
        }

        void RequestBill()
        {
            if(IsNetworkConnected)
            {
                // The list is rebuilt on every request, so items from an earlier attempt are not
                // carried over.
                TicketFull.ItemsToBeBilled = new List<Article>();
                foreach (var ticket in TicketItemsList.Where(ticket => ticket.IsSelected).ToList())
                {
                    TicketFull.ItemsToBeBilled.Add(ticket);
                }

                // An empty selection shows a message instead of moving on to address selection.
                if (TicketFull.ItemsToBeBilled.Count > 0)
                    NavigationService.PushViewFromTabControl(new BillAddressSelectionViewModel(TicketFull));
                else
                    MessageHelper.DisplayInformation(TextResources.Ticket_SelectionElement_TitrePopUp, TextResources.Ticket_SelectionElement_AucunArticle);
            }
            else
            {
                MessageHelper.DisplayInformation(TextResources.Ticket_SelectionElement_TitrePopUp, TextResources.Ticket_SelectionElement_PasInternet);
            }

        }

        void ToggleSelection()
        {
            // Clearing takes priority: one selected item is enough to unselect everything, and
            // select-all runs only when nothing is selected.
            if (TicketItemsList.Any(ticket => ticket.IsSelected))
                UnselectAllUnbilledItems();
            else
                SelectAllUnbilledItems();
        }

        private void UnselectAllUnbilledItems()
        {
            foreach (var ticket in TicketItemsList)
            {
                ticket.IsSelected = false;
            }
        }

        private void SelectAllUnbilledItems()
        {
            foreach (var ticket in TicketItemsList)
            {
                // Items that are already selected are skipped, and billed items are never selected
                // by this loop.
                if (!ticket.IsSelected)
                {
                    if (ticket.NotBilled)
                        ticket.IsSelected = true;
                }
            }
        }
    }
}
