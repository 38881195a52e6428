/*
 * Code-behind for a modal page whose layout comes entirely from its compiled XAML.
 */
using Bill.Data;
using Bill.Services;
using Bill.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.History
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPaiementListView : Controls.Navigation.PageModal
    {
        public HistoryPaiementListView() : base(false, false)
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
