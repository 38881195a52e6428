/*
 * Grid that loads its XAML, then passes itself and its chevron to a transition handler.
 */
using Bill.Models.Compte.BudgetDashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.Budget
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BudgetLineLevel2 : Grid
	{
		public BudgetLineLevel2()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which is what assigns the XAML-named ChevronCTA
			// field.
			new BudgetLine.BudgetLineTransitionHandler(this, this.ChevronCTA);
		}
	}
}
