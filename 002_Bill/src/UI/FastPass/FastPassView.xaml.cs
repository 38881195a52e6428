/*
 * Tab page whose web view Navigated event runs the view model's page-loaded command, but only if
 * it can execute.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;

namespace Bill.UI.FastPass
{
    public partial class FastPassView : TabContentView
    {
        public FastPassView()
        {
            InitializeComponent();
        }

        private void Handle_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // The binding context must be a FastPassViewModel, or this cast throws.
            var viewModel = (FastPassViewModel)BindingContext;
            if (viewModel.PageLoadedCmd.CanExecute(sender))
                viewModel.PageLoadedCmd.Execute(sender);
        }
    }
}
