/*
 * Code-behind for a tab content view whose layout lives in compiled XAML.
 */
using System.Collections.Generic;
using Bill.Controls.Images;
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Magasin.Plan.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanHomeListView : TabContentView
    {
        public PlanHomeListView()
		{
			// Builds the XAML-declared controls; named elements stay null before this call.
			InitializeComponent ();
		}
	}
}
