/*
 * Base view that plays one media source through the shared CrossMediaManager player and gives its
 * derived layouts play and pause commands plus bindable loading, playing, elapsed and duration
 * state. Only one instance at a time, held in the static _activeControl, is subscribed to the
 * player's status, progress and failure events. Play moves those subscriptions from the previous
 * instance to the current one. Status events drive the loading and playing flags and the stopped
 * handling, while progress events update the bar and time labels once Playing has been reported
 * after the latest Play. Setting Source after a first value restarts playback, and hiding the
 * containing tab disposes the control, which stops the player and drops its handlers.
 */
using Bill.Core;
using Bill.Services.Abstract;
using Bill.Tools.Framework;
using Bill.Tools.UI;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.MediaManager;
using Plugin.MediaManager.Forms;
using Plugin.MediaManager.Abstractions.Enums;
using Bill.Controls.Navigation;
using Plugin.MediaManager.Abstractions.EventArguments;

namespace Bill.Controls.Media
{
    /// <summary>
    /// Derived classes supply the media type, the progress bar and the VideoView that this base
    /// class drives.
    /// </summary>
    public abstract class MediaControl : ContentView, IDisposable
    {
        /// <summary>
        /// Stays null until the first Source change, so ChangeSource can tell the initial
        /// assignment, which does not autoplay, from later changes, which restart playback.
        /// </summary>
        private string _currentSource;

        private string _timeElapsed, _timeDuration;
        /// <summary>
        /// Set by Pause and cleared once resumed, so the next Play continues the current item
        /// instead of reassigning the VideoView source.
        /// </summary>
        private bool _paused;
        /// <summary>
        /// Last denominator used for the progress ratio, either MaxDurationSeconds or the player's
        /// reported duration; ApplyStoppedState reuses it to show the full elapsed time.
        /// </summary>
        private double _durationMilliseconds;
        /// <summary>
        /// Set when playback reached its end without a user stop; the next Play seeks back to zero
        /// before anything else.
        /// </summary>
        private bool _finished;
        private bool _isPlaying;
        /// <summary>
        /// Progress events are ignored until the player reports Playing after the latest Play call,
        /// so positions arriving while loading are not shown.
        /// </summary>
        private bool _playingStatusReached;
        private bool _isLoading;
        private TabContentView _parentTabContent;
        /// <summary>
        /// True from a user Play, Pause or stop until the next Playing status; while it is true, a
        /// Paused or Stopped status is not treated as the end of the media.
        /// </summary>
        private bool _manuallyStopped;
        private bool _isLoaded;
        /// <summary>
        /// The control currently attached to the shared player.
        /// </summary>
        private static MediaControl _activeControl;

        public Command PlayCommand { get; private set; }
        public Command PauseCommand { get; private set; }
        public static BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(string), typeof(MediaControl), default(string), BindingMode.TwoWay, propertyChanged: SourceChanged);
        public string Source { get { return (string)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }

        /// <summary>
        /// When set, replaces the player's reported duration for both the progress ratio and the
        /// duration label.
        /// </summary>
        public static BindableProperty MaxDurationSecondsProperty = BindableProperty.Create("MaxDurationSeconds", typeof(int?), typeof(MediaControl), default(int?), BindingMode.TwoWay);
        public int? MaxDurationSeconds { get { return (int?)GetValue(MaxDurationSecondsProperty); } set { SetValue(MaxDurationSecondsProperty, value); } }

        public bool IsPlaying
        {
            get => _isPlaying; set
            {
                if (_isPlaying != value)
                {
                    _isPlaying = value;
                    OnPropertyChanged(nameof(IsPlaying));
                }
            }
        }

        public bool IsLoading
        {
            get => _isLoading; set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged(nameof(IsLoading));
                }
            }
        }

        public bool IsLoaded
        {
            get => _isLoaded; set
            {
                if (_isLoaded != value)
                {
                    _isLoaded = value;
                    OnPropertyChanged(nameof(IsLoaded));
                }
            }
        }

        public string TimeDuration
        {
            get => _timeDuration;
            set
            {
                if (_timeDuration != value)
                {
                    _timeDuration = value;
                    OnPropertyChanged(nameof(TimeDuration));
                }
            }
        }

        public string TimeElapsed
        {
            get => _timeElapsed;
            set
            {
                if (_timeElapsed != value)
                {
                    _timeElapsed = value;
                    OnPropertyChanged(nameof(TimeElapsed));
                }
            }
        }

        public abstract MediaFileType MediaType { get; }
        public abstract ProgressBar MediaProgressionBar { get; }
        public abstract VideoView VideoView { get; }

        /// <summary>
        /// The media service is initialized on every construction, and both commands do nothing
        /// while IsLoading is true.
        /// </summary>
        public MediaControl()
        {
            DependencyService.Resolve<IMediaService>().Initialize();

            PlayCommand = new Command(async () =>
            {
                if (!IsLoading)
                {
                    await Play();
                }
            });

            PauseCommand = new Command(async () =>
            {
                if (!IsLoading)
                {
                    await Pause();
                }
            });

        }

        /// <summary>
        /// Bindable flags change through Device.BeginInvokeOnMainThread, while _manuallyStopped and
        /// _playingStatusReached are set at once so the next progress event already sees them.
        /// </summary>
        private void StatusChanged(object sender, StatusChangedEventArgs e)
        {
            switch (e.Status)
            {
                case MediaPlayerStatus.Loading:
                case MediaPlayerStatus.Buffering:
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = true;
                    });
                    break;
                case MediaPlayerStatus.Playing:
                    _manuallyStopped = false;
                    _playingStatusReached = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsPlaying = true;
                    });
                    break;
                case MediaPlayerStatus.Paused:
                // Pause and stop share one path; ApplyStoppedState decides whether the status
                // counts as reaching the end.
                case MediaPlayerStatus.Stopped:
                    {
                        ApplyStoppedState();
                    }
                    break;
            }
        }



        /// <summary>
        /// Progress is position over duration, rounded to two places: at 30,000 ms of a 120,000 ms
        /// item the bar gets 0.25.
        /// </summary>
        private void ProgressionChanged(object sender, PlayingChangedEventArgs e)
        {
            if (_playingStatusReached)
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;

                    double milliPosition = e.Position.TotalMilliseconds;

                    // With MaxDurationSeconds = 60 the denominator is 60,000 ms whatever the file
                    // length, so the bar and labels use the capped length.
                    if (MaxDurationSeconds.HasValue)
                    {
                        _durationMilliseconds = TimeSpan.FromSeconds(MaxDurationSeconds.Value).TotalMilliseconds;
                    }
                    else
                    {
                        _durationMilliseconds = e.Duration.TotalMilliseconds;
                    }

                    double progressionValue = milliPosition / _durationMilliseconds;
                    progressionValue = Math.Round(progressionValue, 2);

                    MediaProgressionBar.Progress = Math.Round(progressionValue, 2);

                    TimeDuration = GetFormattedTime(_durationMilliseconds);
                    TimeElapsed = GetFormattedTime(milliPosition);

                    // On iOS the end is also detected here, when the formatted elapsed time equals
                    // the duration, leaving out the zero-length 00:00 case.
                    if (Device.RuntimePlatform == Device.iOS && TimeElapsed == TimeDuration && TimeDuration != "00:00")
                    {
                        ApplyStoppedState();
                    }
                });
            }
        }
        
        /// <summary>
        /// The end state (full bar, elapsed equal to duration, _finished so the next Play rewinds)
        /// is applied only when the stop was neither user-initiated nor during loading; the playing
        /// and loading flags are cleared in every case.
        /// </summary>
        private void ApplyStoppedState()
        {
            if(!_manuallyStopped && !IsLoading)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    TimeElapsed = GetFormattedTime(_durationMilliseconds);
                    MediaProgressionBar.Progress = 1;
                    _finished = true;
                });
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                IsPlaying = false;
                IsLoading = false;
            });
        }

        /// <summary>
        /// Uses only the Minutes and Seconds parts of the span, so 65,500 ms becomes 01:05.
        /// </summary>
        private string GetFormattedTime(double millisecondsTime)
        {
            var tSpan = TimeSpan.FromMilliseconds(millisecondsTime);

            return tSpan.Minutes.ToString("00") + ":" + tSpan.Seconds.ToString("00");
        }

        private static void SourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MediaControl)bindable).ChangeSource((string)newValue);
        }

        /// <summary>
        /// The first assignment only records the source. Later ones mark loading, clear the paused
        /// state so Play reassigns the VideoView source, reset the timeline and start playing on
        /// the main thread.
        /// </summary>
        protected void ChangeSource(string source)
        {
            if (_currentSource != null)
            {
                _currentSource = source;
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = true;
                });
                _paused = false;
                InitializeTimeline();
                Device.BeginInvokeOnMainThread(async () => await Play());
            }
            else
            {
                _currentSource = source;
            }
        }

        private void InitializeTimeline()
        {
            // Until the first progress event, the duration label shows the cap if one is set,
            // otherwise 00:00.
            TimeDuration = GetFormattedTime(MaxDurationSeconds.HasValue ? TimeSpan.FromSeconds(MaxDurationSeconds.Value).TotalMilliseconds : 0);
            TimeElapsed = GetFormattedTime(0);
            MediaProgressionBar.Progress = 0;
        }

        //LAUNCHES PLAYING---------------------------------------------
        private async Task Play()
        {
            // Nothing happens until a source has been set. The flags are set before any await so
            // that status events raised by the calls below belong to this attempt, and
            // _manuallyStopped keeps the Stop or Pause issued here from counting as the end of the
            // media.
            if (_currentSource != null)
            {
                try
                {
                    IsPlaying = true;
                    IsLoading = true;
                    _playingStatusReached = false;
                    _manuallyStopped = true;

                    if (_finished)
                    {
                        await CrossMediaManager.Current.Seek(TimeSpan.FromSeconds(0));
                        _finished = false;
                    }

                    // The previously active control releases the shared player's events.
                    var previous = _activeControl;
                    _activeControl = this;
                    // The previous instance loses its handlers here so it no longer updates its
                    // own bar and labels from this control's playback.
                    if (previous != null && previous != this)
                    {
                        previous._playingStatusReached = false;
                        CrossMediaManager.Current.StatusChanged -= previous.StatusChanged;
                        CrossMediaManager.Current.PlayingChanged -= previous.ProgressionChanged;
                        CrossMediaManager.Current.MediaFileFailed -= previous.Current_MediaFileFailed;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            previous.IsPlaying = false;
                            previous.IsLoading = false;
                        });
                    }

                    // Removing before adding leaves one subscription per handler even when Play is
                    // called repeatedly on the same control.
                    CrossMediaManager.Current.StatusChanged -= StatusChanged;
                    CrossMediaManager.Current.StatusChanged += StatusChanged;

                    CrossMediaManager.Current.PlayingChanged -= ProgressionChanged;
                    CrossMediaManager.Current.PlayingChanged += ProgressionChanged;

                    CrossMediaManager.Current.MediaFileFailed -= Current_MediaFileFailed;
                    CrossMediaManager.Current.MediaFileFailed += Current_MediaFileFailed;

                    if (!_paused)
                    {
                        // A different, non-empty VideoView source means the player still holds
                        // another item. The queue is cleared and playback stopped before the new
                        // source is assigned, and the player is paused before Play.
                        bool sourceChanged = (!string.IsNullOrEmpty(VideoView.Source) && VideoView.Source != _currentSource);
                        if (sourceChanged)
                        {
                            CrossMediaManager.Current.MediaQueue.Clear();
                            await CrossMediaManager.Current.PlaybackController.Stop();
                        }

                        VideoView.Source = _currentSource;
                        if (sourceChanged)
                        {
                            await CrossMediaManager.Current.PlaybackController.Pause();
                        }

                        await CrossMediaManager.Current.PlaybackController.Play();
                    }
                    else
                    {
                        // Resuming after Pause skips assigning the source, so the current item
                        // continues.
                        await CrossMediaManager.Current.PlaybackController.Play();
                        _paused = false;
                    }

                    // The containing tab is looked up once. Its Disappearing event later disposes
                    // this control and clears this field, so the next Play looks it up and
                    // subscribes again.
                    if (_parentTabContent == null)
                    {
                        _parentTabContent = UIHelper.GetContainingView<TabContentView>(this);
                        if(_parentTabContent != null) {
                            _parentTabContent.Disappearing -= ParentTabContentDisapearing;
                            _parentTabContent.Disappearing += ParentTabContentDisapearing;
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Failures are logged and not rethrown; the flags set at the start of the
                    // attempt are not rolled back here.
                    Logger.WriteLog("Error while playing media : " + ex?.ToString());
                }
            }
        }

        /// <summary>
        /// Leaving the tab stops playback and releases the player events, then detaches itself
        /// until the next Play looks the tab up again.
        /// </summary>
        private void ParentTabContentDisapearing(object sender, EventArgs e)
        {
            if (_parentTabContent != null)
            {
                Dispose();
                _parentTabContent.Disappearing -= ParentTabContentDisapearing;
                _parentTabContent = null;
            }
        }

        private void Current_MediaFileFailed(object sender, MediaFileFailedEventArgs e)
        {
        }

        //LAUNCHES PAUSING---------------------------------------------
        private async Task Pause()
        {
            // Set before pausing so the resulting Paused status is not taken as the end of the
            // media; _paused then makes the next Play resume instead of reloading.
            _manuallyStopped = true;
            await CrossMediaManager.Current.PlaybackController.Pause();
            _paused = true;
        }

        //PLayer Disposing-------
        public void Dispose()
        {
            // Stops the shared player and removes this instance's three player handlers;
            // ParentTabContentDisapearing calls it when the tab is hidden.
            StopMedia();
            CrossMediaManager.Current.PlayingChanged -= ProgressionChanged;
            CrossMediaManager.Current.StatusChanged -= StatusChanged;
            CrossMediaManager.Current.MediaFileFailed -= Current_MediaFileFailed;
        }

        private void StopMedia()
        {
            // Marking the stop as manual keeps the Stopped status that follows from being shown as
            // completed playback.
            _manuallyStopped = true;
            CrossMediaManager.Current.Stop();
            Device.BeginInvokeOnMainThread(() =>
            {
                IsPlaying = false;
            });
        }
    }
}
