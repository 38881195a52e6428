/*
 * List cell for a waiting-queue ticket, exposing a shared command that shows the ticket's details.
 */
using System.Windows.Input;
using Bill.UI.ListeAttente;
using Xamarin.Forms;

namespace Bill.UI.FileAttente.Cells
{
    public partial class TicketFileAttenteCell : ViewCell
    {
        /// <summary>
        /// Read from the static FilesAttenteViewModel.Current on every access, not from the cell's
        /// own binding context.
        /// </summary>
        public ICommand ShowTicketFileAttenteDetailsCommand { get => FilesAttenteViewModel.Current.ShowTicketFileAttenteDetailsCommand; }

        public TicketFileAttenteCell()
        {
            InitializeComponent();
        }
    }
}
