/*
 * Content and appearance come from the paired XAML, loaded by InitializeComponent in the
 * constructor; the code-behind adds no behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Containers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShadowContainer : ContentView
    {
        public ShadowContainer()
        {
            InitializeComponent();
        }
    }
}
