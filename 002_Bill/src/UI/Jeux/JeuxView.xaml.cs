/*
 * Code-behind for the games tab page; it only loads its XAML layout.
 */
using Xamarin.Forms.Xaml;
using Bill.Data;
using Bill.UI.Compte;

namespace Bill.UI.Jeux
{
    public partial class JeuxView : Controls.Navigation.TabContentView
    {
        public JeuxView()
        {
            InitializeComponent();
        }
    }
}
