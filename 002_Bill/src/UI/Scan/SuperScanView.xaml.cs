/*
 * Runs the scan tab's camera view through its lifecycle. The first OnAppearing only sets a flag.
 * Each later OnAppearing calls Repose on scanView. Each OnDisappearing disposes scanView, so it
 * must be re-posed before it can be used again.
 */
using Bill.Controls;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuperScanView : Bill.Controls.Navigation.TabContentView
    {
        private bool _initialized;

        public SuperScanView()
        {
            InitializeComponent();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            scanView.Dispose();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            if(!_initialized) {
                _initialized = true;
                return;
            }
            scanView.Repose();
        }
    }
}
