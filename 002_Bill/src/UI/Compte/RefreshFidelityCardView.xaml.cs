/*
 * Code-behind for a modal page that builds its XAML layout in the constructor, passing two false
 * flags to PageModal.
 */
using Bill.Controls.Form;
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefreshFidelityCardView : PageModal
    {
        public RefreshFidelityCardView() : base(false, false)
        {
            InitializeComponent();
        }
    }
}
