/*
 * A popin showing one InfoProduitMediaPlayer in video mode, bound to the view model's Url, with a
 * close button laid over its top-right corner and bound to CloseCommand. Playback starts when the
 * popin appears, and the player is disposed when it disappears.
 */
using Bill.Controls.Buttons;
using Bill.Controls.Navigation;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
    /// <summary>The popin playing a product's video, with its close button.</summary>
    public class InfoProduitVideoPlayerView : PopinView
    {
        /// <summary>
        /// The top margin of 46 is the close button's 40 plus its margin of 3 on each side. The
        /// video therefore starts below the button, even though both children share the same grid
        /// cell.
        /// </summary>
        readonly InfoProduitMediaPlayer _player = new InfoProduitMediaPlayer { IsVideo = true, Margin = new Thickness(3, 46, 3, 3) };

        public InfoProduitVideoPlayerView()
        {
            // A tap outside the content also closes the popin.
            CloseWhenBackgroundIsClicked = true;
            ContentWidthRequest = 400;
            _player.SetBinding(InfoProduitMediaPlayer.SourceProperty, nameof(InfoProduitVideoPlayerViewModel.Url));
            var close = new ImageButtonExtended
            {
                Margin = 3,
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Source = "croix_cta_fond_blanc",
                ImageHightlightColor = (Color)Application.Current.Resources["ColorTormeliaBlueDark"]
            };
            close.SetBinding(Button.CommandProperty, nameof(InfoProduitVideoPlayerViewModel.CloseCommand));
            ChildContent = new Grid { Children = { _player, close } };
        }

        /// <summary>The video starts with the popin and stops with it.</summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            _player.PlayCommand.Execute(null);
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            // The player is disposed rather than paused, so the video does not keep playing after
            // the popin closes.
            _player.Dispose();
        }
    }
}
