/*
 * Displays a ready ticket in the waiting-queue list and starts its shiny animation when bound to a
 * ready container whose item exists and is not cancelled.
 */
using Bill.UI.ListeAttente;
using Bill.UI.ListeAttente.Items;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.FileAttente.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketFileAttenteReadyCell : ViewCell
    {
        /// <summary>
        /// Read from the shared FilesAttenteViewModel.Current on every access.
        /// </summary>
        public ICommand ShowTicketFileAttenteDetailsCommand => FilesAttenteViewModel.Current.ShowTicketFileAttenteDetailsCommand;

        public TicketFileAttenteReadyCell()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is TicketFileAttenteReadyContainer container)
            {
                // A null or cancelled item leaves the animation as it was, since nothing here
                // stops it.
                if (container.Item != null && container.Item.IsStatusCancel == false)
                {
                    // Skips Play while the animation is already playing, so rebinding does not
                    // call it again.
                    if (shinyAnimation.IsPlaying == false)
                    {
                        shinyAnimation.Play();
                    }
                }
            }
        }
    }
}
