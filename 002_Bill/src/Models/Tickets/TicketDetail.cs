using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Tickets
{
    /// <summary>
    /// A receipt with its printed view and its items, billed or not. BillType: 1 whole receipt only,
    /// 2 whole receipt or some items, 3 the remaining items.
    /// </summary>
    public class TicketDetail
    {
        public string TicketId { get; set; }

        public string TicketStoreId { get; set; }

        public DateTime TicketDate { get; set; }

        public string TicketView { get; set; }

        public bool FullBilling { get; set; }

        public int BillType { get; set; }

        public bool TicketCanBeBilled { get; set; }

        public List<Article> UnbilledItems { get; set; }

        public List<Article> BilledItems { get; set; }

        [JsonIgnore]
        public List<Article> ItemsToBeBilled { get; set; }
    }
}
