using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Tickets
{
    /// <summary>
    /// One receipt of the list, with the bills already made from it.
    /// </summary>
    public class Ticket
    {
        public string TicketId { get; set; }

        public string TicketStoreId { get; set; }

        public string TicketStore { get; set; }

        public DateTime TicketDate { get; set; }

        public string TicketDateDisplay { get; set; }

        public List<FactureSimple> Factures { get; set; }

        /// <summary>
        /// Set on the last receipt of its store's group.
        /// </summary>
        [JsonIgnore]
        public bool IsLast { get; set; }
    }
}
