/*
 * Code-behind of the notification consent popin; it only loads the compiled XAML layout.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AskNotificationView : PopinView
    {
        public AskNotificationView()
        {
            InitializeComponent();
        }
    }
}
