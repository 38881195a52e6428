using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.Game
{
    /// <summary>
    /// One raffle ticket of the play modal; its BindingContext is a TombolaBulletin.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TombolaBulletinView : Frame
    {
        public TombolaBulletinView()
        {
            InitializeComponent();
        }
    }
}
