/*
 * Code-behind for the store-selection onboarding page; it only loads its compiled XAML.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.OnBoarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingSelectMagasinView
    {
        public OnBoardingSelectMagasinView()
        {
            InitializeComponent();
        }    
    }
}
