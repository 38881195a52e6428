/*
 * Code-behind for a tab content view whose only logic is loading its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bill.Controls.Navigation;

namespace Bill.UI.Jeux.Weko
{
    public partial class WekoHomeView : TabContentView
    {
        public WekoHomeView()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }

        
    }
}
