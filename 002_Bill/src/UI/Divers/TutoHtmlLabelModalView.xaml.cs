/*
 * A modal page whose content is declared in its XAML; it passes false, false to the PageModal
 * base.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Divers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutoHtmlLabelModalView : PageModal
    {
        public TutoHtmlLabelModalView() : base(false, false)
        {
            InitializeComponent();
        }
    }
}
