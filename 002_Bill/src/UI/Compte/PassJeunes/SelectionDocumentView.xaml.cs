/*
 * Code-behind for a modal page that only loads its XAML-defined layout, passing two false flags to
 * PageModal.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.PassJeunes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectionDocumentView : PageModal
    {
        public SelectionDocumentView() : base(false, false)
        {
            // Builds the controls from the XAML, which the attribute compiles at build time.
            this.InitializeComponent();
        }
    }
}
