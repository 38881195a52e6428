/*
 * Wraps a queue item so the list shows it with the closed-queue cell.
 */
using Bill.Models.FileAttente;

namespace Bill.UI.ListeAttente.Items
{
    public class FileAttenteClosedContainer : IFileAttenteContainer
    {
        public IFileAttenteItem Item { get; set; }
    }
}
