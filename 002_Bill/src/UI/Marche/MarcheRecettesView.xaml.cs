/*
 * Content view for the recipes tab; on each binding context change it shows or hides the
 * no-data-after-error view from the view model's NoConnectionNoData flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Marche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarcheRecettesView : ContentView
    {
        public MarcheRecettesView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Tools.Framework.ThreadHelper.InvokeOnUIThread(() => NoDataToDisplayAfterErrorView.IsVisible = ((MarcheRecettesViewModel)BindingContext).NoConnectionNoData);
        }
    }
}
