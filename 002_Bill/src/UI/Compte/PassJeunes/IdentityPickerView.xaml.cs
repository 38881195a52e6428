using Bill.Controls.Images;
using Bill.Data;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.PassJeunes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdentityPickerView
    {
        public IdentityPickerView() : base(false, false)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ImageBorders.Opacity = 1;
            ImageIndicator.Opacity = 1;
        }

        private void OnImageLoaded(object sender, FFImageLoading.Args.SuccessEventArgs e)
        {
            try
            {
                var image = (WebImage) sender;
                var height = e.ImageInformation.OriginalHeight;
                // A landscape photo is turned 90° so it displays upright; its requested width and
                // height are swapped against the border's size, so after rotation it fills the
                // same frame.
                if (e.ImageInformation.OriginalWidth > height)
                {
                    // On applique la rotation, et en adaptant les tailles
                    image.Rotation = 90;
                    image.WidthRequest = ImageBorders.Height;
                    image.HeightRequest = ImageBorders.Width;
                    image.VerticalOptions = LayoutOptions.Center;
                    image.HorizontalOptions = LayoutOptions.Center;

                    // Pour ne pas avoir les marges en dehors du Border
                    image.Margin =new Thickness(-100);
                }
                else
                {
                    // S'il a déjà une rotation, on la remet aux valeurs initiales
                    if (image.HeightRequest > 0)
                    {
                        // On met les marges initiales pour que l'image ne sorte pas du Border
                        image.Margin = ImageBorders.Margin;

                        image.Rotation = 0;
                        image.WidthRequest = image.HeightRequest = -1;
                        image.VerticalOptions = LayoutOptions.Fill;
                        image.HorizontalOptions = LayoutOptions.Fill;
                    }
                }
            }
            finally
            {
                // On notifie que l'image a bien été chargée
                ((ViewModelExtended) BindingContext).IsLoaded = true;
                // Hiding the dashed border and plus icon once a photo is shown; OnAppearing makes
                // them visible again.
                ImageBorders.Opacity = 0;
                ImageIndicator.Opacity = 0;
            }
        }
    }
}
