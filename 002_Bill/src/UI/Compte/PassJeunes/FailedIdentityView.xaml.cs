/*
 * Compiled XAML view whose constructor passes two false flags to its base class, then builds its
 * controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.PassJeunes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FailedIdentityView
    {
        public FailedIdentityView() : base (false, false)
        {
            // Controls named in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
