using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.Result
{
    /// <summary>
    /// A finished raffle's result: the prizes won (or the first prize when nothing was won), the
    /// tickets played and challenges met; how to collect the prizes opens on demand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TombolaShowResultView : Controls.Navigation.TabContentView
    {
        public TombolaShowResultView()
        {
            InitializeComponent();
        }
    }
}
