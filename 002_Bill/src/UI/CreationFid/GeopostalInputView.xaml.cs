using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.CreationFid
{
    /// <summary>
    /// The address search of card creation: typing lists the matching addresses, picking one fills the form.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeopostalInputView : PageModal
    {
        public GeopostalInputView()
        {
            InitializeComponent();
        }
    }
}
