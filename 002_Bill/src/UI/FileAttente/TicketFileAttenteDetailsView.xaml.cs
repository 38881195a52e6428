/*
 * Modal page code-behind that builds its compiled XAML layout when constructed and makes rootView
 * visible whenever the page appears.
 */
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.FileAttente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketFileAttenteDetailsView : Controls.Navigation.PageModal
    {
        public TicketFileAttenteDetailsView () : base (false, false)
        {
            InitializeComponent ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, after the base page's handling.
            rootView.IsVisible = true;
        }
    }
}
