/*
 * A tab content view whose layout comes from compiled XAML markup.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Weko
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WekoPlayView : TabContentView
    {
        public WekoPlayView()
        {
            // Builds the XAML-defined children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
