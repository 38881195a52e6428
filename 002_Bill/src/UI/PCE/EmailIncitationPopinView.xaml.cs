using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    /// <summary>
    /// The pop-up asking for an e-mail address before the mandatory e-mail screen.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailIncitationPopinView : PopinView
    {
        public EmailIncitationPopinView()
        {
            InitializeComponent();
        }
    }
}
