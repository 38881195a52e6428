using System.Collections.Generic;

namespace Bill.Models.Tickets
{
    /// <summary>
    /// A store's receipts as GET_TICKETS sends them.
    /// </summary>
    public class TicketList
    {
        public string StoreId { get; set; }

        public string StoreName { get; set; }

        public bool BillCopyAvailable { get; set; }

        public int TicketsDaysofHistory { get; set; }

        public List<Ticket> Tickets { get; set; }
    }
}
