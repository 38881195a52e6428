using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.CreationFid
{
    /// <summary>
    /// The last step of card creation: the secret code, typed twice; the code can be shown or
    /// hidden.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordStepView : PageModal
    {
        public PasswordStepView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is PasswordStepViewModel viewModel)
                viewModel.AskPasswordModeChanged += (sender, e) => FirstPasswordField.IsPassword = ConfirmPasswordField.IsPassword = !FirstPasswordField.IsPassword;
        }
    }
}
