/*
 * Shows an embedded HTML page in CguWebView, loading it the first time the layout's height
 * changes, and exposes a bindable ValidateIsVisible flag.
 */
using Bill.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    public partial class CGUView : StackLayout
    {
        /// <summary>
        /// Defaults to true with one-way binding, and is read and written through
        /// ValidateIsVisible.
        /// </summary>
        public static readonly BindableProperty ValidateIsVisibleProperty = 
            BindableProperty.Create(nameof(ValidateIsVisible), typeof(bool), typeof(CGUView), true, BindingMode.OneWay);

        public bool ValidateIsVisible
        {
            get => (bool)GetValue(ValidateIsVisibleProperty);
            set => SetValue(ValidateIsVisibleProperty, value);
        }

        public CGUView()
        {
            InitializeComponent();

            PropertyChanged += Handle_PropertyChanged;
        }

        void Handle_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Loading waits for a Height change; the null Source check below means only the first
            // such change reads the resource, and later resizes keep the loaded page.
            if (e.PropertyName == HeightProperty.PropertyName)
            {
                if (CguWebView.Source == null)
                {
                    // The resource is looked up in the assembly that defines
                    // WalletUserInfosViewModel, and the reader is disposed once the whole HTML
                    // string has been read.
                    using (StreamReader sr = new StreamReader( typeof( WalletUserInfosViewModel).GetTypeInfo().Assembly.GetManifestResourceStream( "Bill.Data.CGU_pm.html")))
                    {                    
                        CguWebView.Source = new HtmlWebViewSource
                        {
                            Html = sr.ReadToEnd()
                        };
                    }
                }
            }
        }
    }
}
