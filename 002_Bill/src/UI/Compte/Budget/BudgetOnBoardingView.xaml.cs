using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.Budget
{
    /// <summary>
    /// The budget's first screen: what it shows, and the terms to accept before the dashboard.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetOnBoardingView : ContentView
    {
        public BudgetOnBoardingView()
        {
            InitializeComponent();
        }
    }
}
