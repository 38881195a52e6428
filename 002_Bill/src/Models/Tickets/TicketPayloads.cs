using System;
using System.Collections.Generic;
using Bill.Services.Http;

namespace Bill.Models.Tickets
{
    /// <summary>
    /// Asks the detail of one receipt (GET_TICKET_DETAILS).
    /// </summary>
    public class TicketDetailPayload : GenericPayload
    {
        public string TicketId { get; set; }

        public string TicketStore { get; set; }

        public DateTime TicketDate { get; set; }
    }

    /// <summary>
    /// Asks the billing address known for a store (GET_ADDRESS_BILLING).
    /// </summary>
    public class CoordonneesPayload : GenericPayload
    {
        public string TicketStoreId { get; set; }
    }

    /// <summary>
    /// Asks a copy of a bill (REQUEST_BILL_COPY).
    /// </summary>
    public class BillCopyPayload : GenericPayload
    {
        public string BillId { get; set; }

        public string TicketStoreId { get; set; }
    }

    /// <summary>
    /// A bill's copy, a PDF in base64.
    /// </summary>
    public class BillCopy
    {
        public string CopyPDF { get; set; }
    }

    /// <summary>
    /// The receipt a bill is asked for.
    /// </summary>
    public class RequestBillTicketDetails
    {
        public string TicketId { get; set; }

        public string TicketStoreId { get; set; }

        public DateTime TicketDate { get; set; }
    }

    /// <summary>
    /// Asks a bill of the whole receipt or of the chosen items (REQUEST_BILL).
    /// </summary>
    public class RequestBillPayload : GenericPayload
    {
        public Coordonnees RequesterInformation { get; set; }

        public RequestBillTicketDetails Ticket { get; set; }

        public bool FullBilling { get; set; }

        public List<Article> ItemsToBill { get; set; }
    }

    /// <summary>
    /// The answer to a bill request.
    /// </summary>
    public class RequestBill
    {
        public bool Billed { get; set; }
    }

    /// <summary>
    /// Turns the paperless receipt on or off (UPDATE_TICKET_DEMAT).
    /// </summary>
    public class TicketUpdatePayload : GenericPayload
    {
        public bool IsTicketDematActivated { get; set; }
    }
}
