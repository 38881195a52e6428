using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Effects;
using Xamarin.Essentials;
using System.ComponentModel;
using Bill.Controls.Navigation;

namespace Bill.UI.Compte
{
    public partial class MonCompteView : TabContentView
    {
        public MonCompteView() : base()
        {
            InitializeComponent();
        }


        public void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ScrollView view = (ScrollView)sender;
            // Fade only when the view becomes visible; hiding keeps the current opacity. The cast
            // assumes the handler is attached only to ScrollView instances, otherwise it throws.
            if (e.PropertyName == "IsVisible" && view.IsVisible)
            {
                // Fades opacity to fully opaque over 250 milliseconds.
                view.FadeTo(1, 250);
            }
        }
    }
}
