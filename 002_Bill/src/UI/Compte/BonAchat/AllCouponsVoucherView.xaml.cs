/*
 * Code-behind for a XAML-compiled view derived from TabContentView; it only builds its declared
 * layout.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Models.BonAchat;
using Bill.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.BonAchat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllCouponsVoucherView : TabContentView
    {
        public AllCouponsVoucherView()
        {
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
