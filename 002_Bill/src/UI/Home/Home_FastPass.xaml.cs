/*
 * Shadowed content block given the shared HomeView.NormalBlockSize height before its XAML
 * components are built.
 */
using Xamarin.Forms;
using Bill.Controls.Containers;

using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;

namespace Bill.UI.Home
{
	public partial class Home_FastPass : ShadowContentView
	{
		public Home_FastPass()
        {
            HeightRequest = HomeView.NormalBlockSize;
			InitializeComponent();
		}
	}
}
