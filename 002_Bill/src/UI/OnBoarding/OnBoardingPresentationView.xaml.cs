using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.OnBoarding
{
    /// <summary>
    /// View notre page d'OnBoarding.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingPresentationView : Bill.Controls.Navigation.PageExtended
    {
        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="OnBoardingPresentationView" />.
        /// </summary>
        public OnBoardingPresentationView()
        {
	        // Builds the XAML tree and assigns the carousel field; until this runs the field is
	        // null, which is why CarouselItems reads it through a null-conditional.
	        InitializeComponent ();
        }

        /// <summary>
        /// Accède aux items du carousel
        /// </summary>
        public IEnumerable CarouselItems => carousel?.ItemsSource;
    }
}
