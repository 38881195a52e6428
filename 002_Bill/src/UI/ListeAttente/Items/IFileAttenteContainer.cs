/*
 * Contract for anything that exposes the queue item it holds.
 */
using Bill.Models.FileAttente;

namespace Bill.UI.ListeAttente.Items
{
    public interface IFileAttenteContainer
    {
        IFileAttenteItem Item { get; }
    }
}
