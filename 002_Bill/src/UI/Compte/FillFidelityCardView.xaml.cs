using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    /// <summary>
    /// The card form: number (typed or scanned) and secret code; a scanned number moves the focus
    /// to the code.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FillFidelityCardView : PageModal
    {
        public FillFidelityCardView() : base(false, false)
        {
            InitializeComponent();
            MessagingCenter.Subscribe<FillFidelityCardViewModel>(this, "FocusPassword", sender =>
            {
                if (sender == BindingContext)
                    FidelityCardPasswordEntry.FocusOverride();
            });
        }
    }
}
