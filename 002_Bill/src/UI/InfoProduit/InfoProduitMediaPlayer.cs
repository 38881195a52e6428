/*
 * A MediaControl subclass that supplies the player's layout: a video surface above a row with play
 * and pause buttons, elapsed time, a progress bar and the total time. The row is bound to the base
 * class's PlayCommand, PauseCommand, IsPlaying, TimeElapsed and TimeDuration, with the control
 * itself as the binding source. The overrides hand the base the same progress bar and video view
 * that sit in the layout, and report the media type. IsVideo switches between audio (no picture)
 * and video.
 */
using Bill.Controls.Buttons;
using Bill.Controls.Media;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Forms;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
    /// <summary>
    /// The product sheet's player (its audio extracts, or its video with the picture above):
    /// play or pause, progress and times.
    /// </summary>
    public class InfoProduitMediaPlayer : MediaControl
    {
        readonly ProgressBar _progressBar;
        /// <summary>
        /// Always created, so VideoView never returns null, but hidden until IsVideo is set to
        /// true.
        /// </summary>
        readonly VideoView _videoView = new VideoView { HeightRequest = 200, IsVisible = false };
        bool _isVideo;

        public InfoProduitMediaPlayer()
        {
            var primaryColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
            _progressBar = new ProgressBar { VerticalOptions = LayoutOptions.Center, ProgressColor = primaryColor };

            var play = new ImageButtonExtended { WidthRequest = 40, HeightRequest = 40, BackgroundColor = Color.Transparent, Source = "icone_lecture", Command = PlayCommand };
            // The source is this control, not the binding context, so the buttons follow the
            // player's own IsPlaying. Play and pause share column 0, and the reversed binding
            // shows exactly one of them.
            play.SetBinding(IsVisibleProperty, new Binding(nameof(IsPlaying), source: this, converter: (IValueConverter)Application.Current.Resources["BoolToReversedBoolConverter"]));
            var pause = new ImageButtonExtended { WidthRequest = 40, HeightRequest = 40, BackgroundColor = Color.Transparent, Source = "icone_pause", Command = PauseCommand };
            pause.SetBinding(IsVisibleProperty, new Binding(nameof(IsPlaying), source: this));

            var elapsed = new Label { VerticalOptions = LayoutOptions.Center, TextColor = primaryColor };
            elapsed.SetBinding(Label.TextProperty, new Binding(nameof(TimeElapsed), source: this));
            var duration = new Label { VerticalOptions = LayoutOptions.Center, TextColor = primaryColor };
            duration.SetBinding(Label.TextProperty, new Binding(nameof(TimeDuration), source: this));

            var controls = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            controls.Children.Add(play);
            controls.Children.Add(pause);
            // Columns: the button and the elapsed time at natural width, the bar filling the rest,
            // and the duration at natural width.
            controls.Children.Add(elapsed, 1, 0);
            controls.Children.Add(_progressBar, 2, 0);
            controls.Children.Add(duration, 3, 0);

            Content = new StackLayout { Spacing = 6, Children = { _videoView, controls } };
        }

        /// <summary>A video shows its picture above the controls; an audio extract has none.</summary>
        public bool IsVideo
        {
            get => _isVideo;
            set
            {
                _isVideo = value;
                // The video surface's visibility follows the flag, so an audio player takes no
                // space above its controls.
                _videoView.IsVisible = value;
            }
        }

        /// <summary>
        /// Computed from IsVideo on each read; the default false gives Audio.
        /// </summary>
        public override MediaFileType MediaType => IsVideo ? MediaFileType.Video : MediaFileType.Audio;

        public override ProgressBar MediaProgressionBar => _progressBar;

        public override VideoView VideoView => _videoView;
    }
}
