/*
 * Picks the cell layout for each queue-list entry by the runtime type of its container object and
 * builds a new DataTemplate on every call, so the list can show open queues, closed queues,
 * tickets and ready tickets with different cells.
 */
using Bill.UI.FileAttente.Cells;
using Bill.UI.ListeAttente.Items;
using System;
using Xamarin.Forms;

namespace Bill.UI.FileAttente
{
    public class FileAttenteDataTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is FileAttenteOpenContainer)
            {
                return new DataTemplate(typeof(FileAttenteOpenCell));
            }
            else if (item is FileAttenteClosedContainer)
            {
                return new DataTemplate(typeof(FileAttenteClosedCell));
            }
            else if (item is TicketFileAttenteContainer)
            {
                return new DataTemplate(typeof(TicketFileAttenteCell));
            }
            else if (item is TicketFileAttenteReadyContainer)
            {
                return new DataTemplate(typeof(TicketFileAttenteReadyCell));
            }
            // Any other type, including a null item, fails every check and throws.
            throw new ArgumentOutOfRangeException();
        }
    }
}
