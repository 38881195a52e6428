/*
 * Shows an activity indicator while a carousel web image loads and disposes the audio sub-view
 * whenever this tab disappears.
 */
using System.ComponentModel;
using Bill.Controls.Images;
using Bill.Controls.Navigation;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
    public partial class InfoProduitView : TabContentView
    {
        private TabContentView infoProduitBasique;
        private ActivityIndicator ActivityIndicatorCarousel;
        private InfoProduitAudioView InfoProduitAudioView;

        public InfoProduitView()
        {
            InitializeComponent();
        }

        void Handle_CarouselImagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var image = (WebImage)sender;

            // Other property changes are ignored, so the indicator runs and is visible only while
            // the sender image reports IsLoading.
            if (e.PropertyName.ToString() == "IsLoading")
            {
                this.ActivityIndicatorCarousel.IsRunning = image.IsLoading;
                this.ActivityIndicatorCarousel.IsVisible = image.IsLoading;
            }
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Disposal happens after the base handling and on every disappearance, whatever
            // mustPersist is.
            this.InfoProduitAudioView.Dispose();
        }
    }
}
