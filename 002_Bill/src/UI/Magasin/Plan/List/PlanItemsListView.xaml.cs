/*
 * Code-behind for a tab content view whose layout is defined in XAML compiled at build time.
 */
using System.Collections.Generic;
using Bill.Controls.Navigation;
using Bill.Models.Magasin.Plan;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Magasin.Plan.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanItemsListView : TabContentView
    {
        public PlanItemsListView()
        {
            // Creates the XAML-declared controls, so it must run before they are used.
            InitializeComponent();
        }
    }
}
