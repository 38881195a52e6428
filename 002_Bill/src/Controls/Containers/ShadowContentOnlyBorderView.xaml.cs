/*
 * Defined by its paired XAML markup, which the constructor loads through InitializeComponent; no
 * other logic lives here.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Containers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShadowContentOnlyBorderView : ContentView
    {
        public ShadowContentOnlyBorderView()
        {
            InitializeComponent();
        }
    }
}
