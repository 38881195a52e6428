using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Grattage
{
    /// <summary>
    /// The scratch-card tutorial shown over the list until it is dismissed (HideTutorialCommand);
    /// its slides are also shown in the settings' tutorial.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GrattageOnBoardingView : Grid
    {
        public GrattageOnBoardingView()
        {
            InitializeComponent();
        }

        /// <summary>The tutorial's slides.</summary>
        public IEnumerable CarouselItems => carousel?.ItemsSource;
    }
}
