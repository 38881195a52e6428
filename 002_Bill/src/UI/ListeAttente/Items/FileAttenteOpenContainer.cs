/*
 * Wraps a queue item so the list shows it with the open-queue cell.
 */
using Bill.Models.FileAttente;

namespace Bill.UI.ListeAttente.Items
{
    public class FileAttenteOpenContainer : IFileAttenteContainer
    {
        public IFileAttenteItem Item { get; set; }
    }
}
