/*
 * Code-behind for a Grid whose layout comes from XAML, loaded at construction.
 */
using Xamarin.Forms;

namespace Bill.UI.Compte.Budget
{
    public partial class BudgetLineLevel3 : Grid
    {
        public BudgetLineLevel3()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
