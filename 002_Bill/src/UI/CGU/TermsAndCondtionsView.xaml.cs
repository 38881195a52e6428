/*
 * Modal page around the document web view: each Navigated event runs PageLoadedCmd, but only when
 * the binding context is a TermsAndCondtionsViewModel.
 */
using System;
using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.CGU
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndCondtionsView : PageModal
    {
        public TermsAndCondtionsView() : base(true, false)
        {
            InitializeComponent();

            // The spinner stops once the document's page has loaded.
            webview.Navigated += (sender, e) => (BindingContext as TermsAndCondtionsViewModel)?.PageLoadedCmd.Execute(null);
        }
    }
}
