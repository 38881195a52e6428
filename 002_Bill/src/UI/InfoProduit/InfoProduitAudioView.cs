/*
 * Lists a product's audio tracks grouped by disk through nested bindable layouts. When the view
 * model reports IsListenable, it also shows a player row with previous and next buttons. A tap on
 * a track only sets the view model's SelectedAudioItem. The view watches that property and loads
 * the chosen track, on the main thread, into an InfoProduitMediaPlayer that it creates on the
 * first selection. The arrows invoke actions exposed by the view model, and the owner calls
 * Dispose to stop playback.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
    /// <summary>
    /// The product's audio extracts (a record's tracks, by disk): when they can be listened to,
    /// a tapped track plays in the player below, whose arrows go to the previous or next track;
    /// otherwise they are only listed.
    /// </summary>
    public class InfoProduitAudioView : ContentView
    {
        /// <summary>
        /// Holds the player once the first track is chosen; it stays empty until then.
        /// </summary>
        readonly ContentView _playerHost = new ContentView();
        /// <summary>
        /// Null until the first selection; after that the same instance is kept, and only its
        /// source and duration change.
        /// </summary>
        InfoProduitMediaPlayer _player;
        InfoProduitViewModel _viewModel;

        public InfoProduitAudioView()
        {
            T Resource<T>(string key) => (T)Application.Current.Resources[key];
            var selectTrack = new Command<AudioItem>(track =>
            {
                // Taps are ignored while the tracks are not listenable, and also when there is no
                // view model, so a listing-only product never starts the player.
                if (_viewModel != null && _viewModel.IsListenable)
                    _viewModel.SelectedAudioItem = track;
            });

            var disks = new StackLayout { Padding = new Thickness(20, 10), Spacing = 10 };
            disks.SetBinding(BindableLayout.ItemsSourceProperty, nameof(InfoProduitViewModel.DisksItems));
            BindableLayout.SetItemTemplate(disks, new DataTemplate(() =>
            {
                var diskTitle = new Label { FontFamily = Resource<string>("SemiBoldFont") };
                // The disk number is formatted through a text resource, and the title is hidden
                // when the product has a single disk.
                diskTitle.SetBinding(Label.TextProperty, new Binding(nameof(DiskAudio.Disk), stringFormat: Data.TextResources.InfoProduit_Audio_Disque));
                diskTitle.SetBinding(IsVisibleProperty, new Binding(nameof(DiskAudio.SingleDisk), converter: Resource<IValueConverter>("BoolToReversedBoolConverter")));

                var tracks = new StackLayout { Spacing = 4 };
                // The "." path makes the disk item itself the source of this layout, so each disk
                // item must be a sequence of its tracks.
                tracks.SetBinding(BindableLayout.ItemsSourceProperty, ".");
                BindableLayout.SetItemTemplate(tracks, new DataTemplate(() =>
                {
                    // Columns: 20 wide for the track number, star for the title (tail-truncated),
                    // and Auto for the duration.
                    var row = new Grid
                    {
                        ColumnSpacing = 10,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = 20 },
                            new ColumnDefinition(),
                            new ColumnDefinition { Width = GridLength.Auto }
                        }
                    };
                    var index = new Label();
                    index.SetBinding(Label.TextProperty, nameof(AudioItem.Index));
                    var title = new Label { LineBreakMode = LineBreakMode.TailTruncation };
                    title.SetBinding(Label.TextProperty, nameof(AudioItem.Title));
                    var duration = new Label { TextColor = Resource<Color>("TormeliaCardGreyColor") };
                    duration.SetBinding(Label.TextProperty, nameof(AudioItem.DurationDisplay));
                    row.Children.Add(index);
                    row.Children.Add(title, 1, 0);
                    row.Children.Add(duration, 2, 0);
                    var tap = new TapGestureRecognizer { Command = selectTrack };
                    // The parameter is the row's AudioItem, which selectTrack writes to
                    // SelectedAudioItem.
                    tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    row.GestureRecognizers.Add(tap);
                    return row;
                }));
                return new StackLayout { Spacing = 4, Children = { diskTitle, tracks } };
            }));

            var hasAction = new Converters.ValueToBoolConverter();
            // Both null-conditional calls make the press do nothing when there is no view model or
            // no action is set.
            var previous = new Button { Text = "<", WidthRequest = 44, BackgroundColor = Color.Transparent, Command = new Command(() => _viewModel?.PreviousMusicAction?.Invoke()) };
            previous.SetBinding(IsEnabledProperty, new Binding(nameof(InfoProduitViewModel.PreviousMusicAction), converter: hasAction));
            var next = new Button { Text = ">", WidthRequest = 44, BackgroundColor = Color.Transparent, Command = new Command(() => _viewModel?.NextMusicAction?.Invoke()) };
            next.SetBinding(IsEnabledProperty, new Binding(nameof(InfoProduitViewModel.NextMusicAction), converter: hasAction));
            var player = new Grid
            {
                Padding = new Thickness(20, 0, 20, 10),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // The whole player row, the arrows included, shows only while IsListenable is true.
            player.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.IsListenable));
            player.Children.Add(previous);
            player.Children.Add(_playerHost, 1, 0);
            player.Children.Add(next, 2, 0);

            Content = new StackLayout { Spacing = 0, Children = { disks, player } };
        }

        /// <summary>Stops the extract being played.</summary>
        public void Dispose()
        {
            // Disposes only a player that has been created; before the first selection there is
            // nothing to stop.
            _player?.Dispose();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Detaches from the previous view model, so it no longer drives this view's player.
            if (_viewModel != null)
                _viewModel.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel = BindingContext as InfoProduitViewModel;
            if (_viewModel != null)
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        /// <summary>The selected track plays at once (the player is made for the first one).</summary>
        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties are ignored, and so is a cleared selection; the player
            // keeps its current track.
            if (e.PropertyName != nameof(InfoProduitViewModel.SelectedAudioItem) || _viewModel.SelectedAudioItem == null)
                return;
            // The track is read here, before dispatch, so the main-thread code uses the track of
            // this change even if the selection changes again before it runs.
            var track = _viewModel.SelectedAudioItem;
            Device.BeginInvokeOnMainThread(() =>
            {
                // Example: the first tap creates the player, sets its duration and source, then
                // runs PlayCommand. Later taps only set MaxDurationSeconds and Source on the
                // existing player and do not call PlayCommand.
                var first = _player == null;
                if (first)
                    _playerHost.Content = _player = new InfoProduitMediaPlayer();
                // The duration is set before the source, so the new track's length is in place
                // when the source changes.
                _player.MaxDurationSeconds = track.DurationSeconds;
                _player.Source = track.Url;
                if (first)
                    _player.PlayCommand.Execute(null);
            });
        }
    }
}
