using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    /// <summary>
    /// The uses of the card's savings, period by period.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvantagesHistoryView : TabContentView
    {
        public AdvantagesHistoryView()
        {
            InitializeComponent();
        }
    }
}
