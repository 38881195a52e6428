/*
 * Code-behind for a compiled XAML view shown as tab content, with no logic beyond loading its
 * markup.
 */
using Bill.Controls;
using Bill.Controls.Containers;
using Bill.Controls.Navigation;
using Bill.Models.Magasin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Magasin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConceptView : TabContentView
	{
        public ConceptView()
        {
            // Builds the controls declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
