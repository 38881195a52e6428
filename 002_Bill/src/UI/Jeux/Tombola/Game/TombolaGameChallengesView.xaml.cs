using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.Game
{
    /// <summary>
    /// The challenges tab of a raffle: each challenge and how often it was met, each success
    /// earning a ticket.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TombolaGameChallengesView : ContentView
    {
        public TombolaGameChallengesView()
        {
            InitializeComponent();
        }
    }
}
