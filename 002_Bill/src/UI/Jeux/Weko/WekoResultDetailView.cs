/*
 * A TabContentView whose content is defined in XAML, compiled ahead of time and built on
 * construction.
 */
using Bill.Data;
using Bill.UI.Jeux.Weko.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Controls.Navigation;
using Bill.UI.Jeux.Weko.Parts;

namespace Bill.UI.Jeux.Weko
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WekoResultDetailView : TabContentView
	{
		public WekoResultDetailView ()
		{
			// Elements named in the XAML stay null until this call builds them.
			InitializeComponent ();
		}
	}
}
