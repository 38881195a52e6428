/*
 * Shows the Pass Jeunes incitation popin and sets a cache flag once its layout gives it a height.
 */
using System.ComponentModel;
using Bill.Controls.Navigation;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.PassJeunes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PassJeunesIncitationView : PopinView
	{
		public PassJeunesIncitationView()
		{
			InitializeComponent();
		}

		private void IncitationRoot_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Each Height change writes the PassJeune flag to the cache again, so the value is
			// simply overwritten with true.
			if(e.PropertyName == HeightProperty.PropertyName)
			{
				CacheService.Current.AddValueString("PassJeune", true);
			}
		}
	}
}
