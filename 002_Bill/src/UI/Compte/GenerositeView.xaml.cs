using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    /// <summary>
    /// The account's advantages since the start of the year (total first, then each kind) and the
    /// month's savings bonus, each with its explanation.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenerositeView : ContentView
    {
        public GenerositeView()
        {
            InitializeComponent();
        }
    }
}
