/*
 * A popin whose content and bindings are all declared in its XAML.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Home.HomeNews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPopup : PopinView
    {
        public NewsPopup()
        {
            InitializeComponent();
        }
    }
}
