/*
 * Popup view code-behind whose constructor just loads its XAML layout.
 */
using Bill.Controls.Navigation;

namespace Bill.UI.Divers
{
    public partial class PopUpImageView : PopinView
    {
        public PopUpImageView()
        {
            this.InitializeComponent();
        }
    }
}
