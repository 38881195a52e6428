/*
 * Code-behind for a modal page; the constructor only loads the compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Controls.Navigation;
using Bill.Data;

namespace Bill.UI.Compte.PassJeunes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessIdentityView : PageModal
    {
        public SuccessIdentityView()
        {
            InitializeComponent ();
        }
    }
}
