/*
 * Code-behind tab: when its web view finishes navigating, it runs the bound view model's
 * PageLoadedCmd with the sender, if CanExecute allows.
 */
using Bill.Controls.Navigation;

namespace Bill.UI.Culturel
{
    public partial class BilletterieView : TabContentView
    {
        public BilletterieView()
        {
            InitializeComponent();
        }

        void Handle_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            // The cast throws if BindingContext is not a BilletterieViewModel.
            var vm = (BilletterieViewModel)BindingContext;
            if (vm.PageLoadedCmd.CanExecute(sender))
                vm.PageLoadedCmd.Execute(sender);
        }
    }
}
