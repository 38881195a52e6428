using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Tickets
{
    /// <summary>
    /// Edits the billing address; closing with changes asks before discarding them.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillAddressFormView : PageModal
    {
        public BillAddressFormView() : base(false, false)
        {
            InitializeComponent();
        }
    }
}
