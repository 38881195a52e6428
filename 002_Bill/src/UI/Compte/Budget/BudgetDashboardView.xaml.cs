/*
 * A modal page that builds its visible content entirely from its XAML markup.
 */
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.Budget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetDashboardView : PageModal
    {
        /// <summary>
        /// Passes false for both arguments of the PageModal base constructor.
        /// </summary>
        public BudgetDashboardView() : base(false, false)
        {
            // Loads the controls declared in the compiled XAML.
            InitializeComponent();
        }
    }
}
