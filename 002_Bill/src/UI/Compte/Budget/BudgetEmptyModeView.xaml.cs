using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.Budget
{
    /// <summary>
    /// Shown in place of the dashboard when the card has no purchases.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetEmptyModeView : ContentView
    {
        public BudgetEmptyModeView()
        {
            InitializeComponent();
        }
    }
}
