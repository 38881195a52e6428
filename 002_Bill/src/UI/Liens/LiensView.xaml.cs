/*
 * A modal page built from its XAML that passes two false flags to its base.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Liens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiensView : PageModal
    {
        public LiensView() : base(false, false)
        {
            InitializeComponent();
        }
    }
}
