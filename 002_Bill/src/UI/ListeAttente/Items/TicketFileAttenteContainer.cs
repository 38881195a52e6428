/*
 * Wraps a queue item so the list shows it with the ticket cell.
 */
using Bill.Models.FileAttente;

namespace Bill.UI.ListeAttente.Items
{
    public class TicketFileAttenteContainer : IFileAttenteContainer
    {
        public IFileAttenteItem Item { get; set; }
    }
}
