using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    /// <summary>
    /// The card holder's personal data, read first and edited after "Modifier"; a refused e-mail
    /// brings the focus back to its field.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModifyPersonalDataView : PageModal
    {
        public ModifyPersonalDataView() : base(false, false)
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is ModifyPersonalDataViewModel viewModel)
                viewModel.FocusEmail += (sender, e) => EmailField.FocusOverride();
        }
    }
}
