/*
 * A Grid whose children and layout come from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.Budget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetLineLoading : Grid
    {
        public BudgetLineLoading()
        {
            // Loads the XAML-declared content; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
