/*
 * Shows one centred button with a play icon and fixed text. Its command is the view model's
 * PlayVideoCommand, and it is enabled only while IsVideoPlayable is true.
 */
using Bill.Controls.Buttons;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
    /// <summary>The product's video: a button that plays it in a popin, when it can be played.</summary>
    public class InfoProduitVideoView : ContentView
    {
        public InfoProduitVideoView()
        {
            var button = new TextImageButton
            {
                WidthRequest = 250,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"]
            };
            // The image and text are fixed values; only the command and the enabled state come
            // from the binding context.
            button.SetValue(TextImageButton.ImageSourceProperty, "icone_lecture");
            button.SetValue(TextImageButton.TextProperty, Data.TextResources.InfoProduit_Video_Voir);
            button.SetBinding(TextImageButton.CommandProperty, nameof(InfoProduitViewModel.PlayVideoCommand));
            button.SetBinding(IsEnabledProperty, nameof(InfoProduitViewModel.IsVideoPlayable));
            Content = new Grid { Padding = new Thickness(18), Children = { button } };
        }
    }
}
