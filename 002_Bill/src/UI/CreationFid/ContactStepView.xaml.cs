using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.CreationFid
{
    /// <summary>
    /// The second step of card creation: e-mail, phones and the terms; a refused e-mail brings the
    /// focus back to its field.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactStepView : PageModal
    {
        public ContactStepView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is ContactStepViewModel viewModel)
                viewModel.FocusEmail += (sender, e) => EmailField.FocusOverride();
        }
    }
}
