using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.Game
{
    /// <summary>
    /// The play tab of a raffle: the countdown to the draw, the first prize, the tickets played,
    /// and the button that reveals the draw once its time has come.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TombolaGamePlayView : ContentView
    {
        public TombolaGamePlayView()
        {
            InitializeComponent();
        }
    }
}
