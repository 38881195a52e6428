using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.CreationFid
{
    /// <summary>
    /// The first step of card creation: civility, names, birth date and address.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInformationStepView : PageModal
    {
        public UserInformationStepView()
        {
            InitializeComponent();
        }
    }
}
