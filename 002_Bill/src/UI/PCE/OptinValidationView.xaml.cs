using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    /// <summary>
    /// The consent pop-up of an opt-in banner: tick, then confirm.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptinValidationView : PopinView
    {
        public OptinValidationView()
        {
            InitializeComponent();
        }
    }
}
