/*
 * Code-behind for a XAML-defined stack layout banner used on tombola screens.
 */
using Bill.Services.Http;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.Parts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BannerControl : StackLayout
    {
        public BannerControl()
        {
            InitializeComponent();
            
        }
    }
}
