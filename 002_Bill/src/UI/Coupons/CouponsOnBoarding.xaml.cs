/*
 * A tutorial panel that plays its animation on demand and again each time its visibility changes.
 */
using System.ComponentModel;

using Lottie.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Coupons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CouponsOnBoarding : Grid
	{
		public CouponsOnBoarding ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Write-only: it just shows or hides the start button.
        /// </summary>
        public bool DisplayStartButton
        {
            set
            {
                StartButton.IsVisible = value;
            }
        }

        public void AnimateTutoForCaroussel()
        {
            animation.Play();
        }

        public void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This fires on both showing and hiding, so the animation replays either way.
            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
            {
                animation.Play();
            }
        }
    }
}
