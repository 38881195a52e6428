using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.CreationFid
{
    /// <summary>
    /// The third step of card creation: the four communication choices, each to be answered.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PCEStepView : PageModal
    {
        public PCEStepView()
        {
            InitializeComponent();
        }
    }
}
