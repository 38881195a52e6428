/*
 * Code-behind for a modal page that only loads its XAML and passes two false flags to PageModal.
 */
using Bill.Behaviors;
using Bill.Controls;
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateFidelityCardView : PageModal
    {
        public CreateFidelityCardView () : base(false, false)
        {
            InitializeComponent ();
        }
    }
}
