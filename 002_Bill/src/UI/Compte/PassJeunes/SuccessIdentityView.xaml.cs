using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Controls.Navigation;
using Bill.Data;

namespace Bill.UI.Compte.PassJeunes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessIdentityView : PageModal
    {
        /// <summary>
        /// Passes isModal: false to the base page, yet the view model closes it with PopModal.
        /// </summary>
        public SuccessIdentityView() : base(isModal: false)
        {
            InitializeComponent ();
        }
    }
}
