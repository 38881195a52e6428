/*
 * Rotates a chevron to show whether the row's bound BudgetData is selected. The constructor
 * attaches a handler to the grid's binding-context changes. Each newly bound BudgetData gets a
 * PropertyChanged subscription, and each IsSelected change starts a 250 ms rotation.
 */
using Bill.Models.Compte.BudgetDashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.Budget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetLine : Grid
    {
        public BudgetLine()
        {
            InitializeComponent();
            // The handler is not stored; the grid's BindingContextChanged delegate keeps it
            // reachable.
            _ = new BudgetLineTransitionHandler(this, ChevronCTA);
        }

        public class BudgetLineTransitionHandler
        {
            private readonly Grid _gridContainer;
            private readonly View _chevronCTA;
            private BudgetData _budgetData;

            public BudgetLineTransitionHandler(Grid gridContainer, View chevronCTA)
            {
                _gridContainer = gridContainer;
                _chevronCTA = chevronCTA;

                gridContainer.BindingContextChanged -= BindableObjectOnBindingContextChanged;
                gridContainer.BindingContextChanged += BindableObjectOnBindingContextChanged;
            }

            void BindableObjectOnBindingContextChanged(object sender, System.EventArgs e)
            {
                _budgetData = (sender as BindableObject)?.BindingContext as BudgetData;
                if (_budgetData == null)
                {
                    return;
                }

                // Removing before adding keeps a single subscription when the same BudgetData is
                // bound again.
                _budgetData.PropertyChanged -= BudgetDataPropertyChanged;
                _budgetData.PropertyChanged += BudgetDataPropertyChanged;
                // At bind time only a selected item animates; an unselected one keeps the
                // chevron's current rotation.
                if (_budgetData.IsSelected)
                {
                    AnimateChevronOnSelection();
                }
            }

            private void BudgetDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(BudgetData.IsSelected))
                {
                    AnimateChevronOnSelection();
                }
            }

            private void AnimateChevronOnSelection()
            {
                // Selected returns the chevron to 0 degrees; unselected turns it to 180, so the
                // state is shown by direction.
                if (_budgetData.IsSelected)
                {
                    _chevronCTA.RotateTo(0, 250, Easing.SinIn);
                }
                else
                {
                    _chevronCTA.RotateTo(180, 250, Easing.SinIn);
                }
            }
        }
    }
}
