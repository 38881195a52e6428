/*
 * Each WekoStyles instance, once constructed, becomes Current; the most recently built instance
 * wins.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Weko.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WekoStyles : ResourceDictionary
	{
		internal static WekoStyles Current { get; private set; }

		public WekoStyles()
		{
			InitializeComponent();
			Current = this;
		}
	}
}
