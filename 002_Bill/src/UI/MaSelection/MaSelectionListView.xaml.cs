/*
 * Tab content view whose layout comes from its XAML markup.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.MaSelection
{
    public partial class MaSelectionListView : TabContentView
    {
        public MaSelectionListView ()
        {
            // Builds the XAML-declared child elements; without this call the view stays empty.
            InitializeComponent ();
        }
    }
}
