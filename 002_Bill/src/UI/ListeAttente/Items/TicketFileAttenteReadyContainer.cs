/*
 * Wraps a queue item so the list shows it with the ready-ticket cell.
 */
using Bill.Models.FileAttente;

namespace Bill.UI.ListeAttente.Items
{
    public class TicketFileAttenteReadyContainer : IFileAttenteContainer
    {
        public IFileAttenteItem Item { get; set; }
    }
}
