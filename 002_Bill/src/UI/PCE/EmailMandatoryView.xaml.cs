/*
 * Code-behind for a PageModal page that only loads its compiled XAML layout.
 */
using Bill.Controls;
using Bill.Data;
using Bill.Tools.Framework;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailMandatoryView : Controls.Navigation.PageModal
	{
		public EmailMandatoryView()
		{
            InitializeComponent();
		}
	}
}
