using System.Windows.Input;
using Bill.UI.ListeAttente;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.FileAttente.Cells
{
    /// <summary>
    /// An open queue: its name, its wait in minutes and the button that takes a ticket in it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileAttenteOpenCell : ViewCell
    {
        /// <summary>
        /// Resolved through the static current view model, like the ticket cells' tap command.
        /// </summary>
        public ICommand ReserveFileCommand => FilesAttenteViewModel.Current.ReserveFileCommand;

        public FileAttenteOpenCell()
        {
            InitializeComponent();
        }
    }
}
