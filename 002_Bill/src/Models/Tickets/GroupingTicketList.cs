using System.Collections.ObjectModel;

namespace Bill.Models.Tickets
{
    /// <summary>
    /// A store's receipts as one group of the receipt list.
    /// </summary>
    public class GroupingTicketList : ObservableCollection<Ticket>
    {
        public string StoreId { get; set; }

        public string StoreName { get; set; }

        public bool BillCopyAvailable { get; set; }

        public int TicketsDaysofHistory { get; set; }
    }
}
