// Stand-in for Plugin.MediaManager's player (CrossMediaManager, its queue and playback controller, status and position events): the state, position and duration follow a clock over a nominal 30-second media (no media is read; no sound or picture is produced).
using System;
using System.Threading.Tasks;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Abstractions.EventArguments;

namespace Plugin.MediaManager
{
    /// <summary>
    /// PlaybackController drives the one shared manager: Play reports Loading, then Playing, and
    /// starts the clock, unless no VideoView has set a current media, in which case it reports
    /// MediaFileFailed and Failed. Pause stops the clock where it stands, Stop stops it and rewinds
    /// to zero, and Seek only moves the position. While the clock runs, a timer reports the
    /// position each second until the nominal 30 seconds end, then reports Stopped. Each start or
    /// stop of the clock bumps a run counter, so the timer of a run that has already ended does
    /// nothing.
    /// </summary>
    public static class CrossMediaManager
    {
        public static MediaManagerImplementation Current { get; } = new MediaManagerImplementation();
    }

    public class MediaManagerImplementation
    {
        public MediaManagerImplementation()
        {
            MediaQueue = new MediaQueue();
            PlaybackController = new PlaybackController(this);
        }

        public MediaQueue MediaQueue { get; }
        public PlaybackController PlaybackController { get; }

        public event EventHandler<StatusChangedEventArgs> StatusChanged;
        public event EventHandler<PlayingChangedEventArgs> PlayingChanged;
        public event EventHandler<MediaFileFailedEventArgs> MediaFileFailed;

        /// <summary>How long every media lasts here, none being read.</summary>
        internal static readonly TimeSpan Duration = TimeSpan.FromSeconds(30);

        /// <summary>How often a playing player reports its position.</summary>
        static readonly TimeSpan Tick = TimeSpan.FromSeconds(1);

        TimeSpan _position;
        DateTime? _playingSince;
        int _run;

        /// <summary>Where the media is: where the clock last stopped, plus the time played since.</summary>
        TimeSpan Position
        {
            get
            {
                lock (this)
                    return _playingSince is DateTime since ? TimeSpan.FromTicks(Math.Min((_position + (DateTime.UtcNow - since)).Ticks, Duration.Ticks)) : _position;
            }
        }

        public Task Seek(TimeSpan position)
        {
            lock (this)
            {
                _position = position;
                if (_playingSince != null)
                    _playingSince = DateTime.UtcNow;
            }
            return Task.CompletedTask;
        }

        public Task Stop() => PlaybackController.Stop();

        /// <summary>Playing needs a current media (the one a VideoView was given); without it the play fails.</summary>
        internal bool SetStatus(MediaPlayerStatus status)
        {
            if (status == MediaPlayerStatus.Playing && MediaQueue.Current == null)
            {
                MediaFileFailed?.Invoke(this, new MediaFileFailedEventArgs(new InvalidOperationException("No media to play")));
                status = MediaPlayerStatus.Failed;
            }
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(status));
            return status != MediaPlayerStatus.Failed;
        }

        /// <summary>The clock runs (from the start again once the media has ended), reporting the position each tick until it stops or the media ends.</summary>
        internal void StartClock()
        {
            int run;
            lock (this)
            {
                if (_position >= Duration)
                    _position = TimeSpan.Zero;
                _playingSince = DateTime.UtcNow;
                run = ++_run;
            }
            Xamarin.Forms.Device.StartTimer(Tick, () =>
            {
                if (run != _run)
                    return false;
                TimeSpan position = Position;
                PlayingChanged?.Invoke(this, new PlayingChangedEventArgs(position, Duration));
                if (position < Duration)
                    return true;
                StopClock(position);
                SetStatus(MediaPlayerStatus.Stopped);
                return false;
            });
        }

        internal void StopClock(TimeSpan? at = null)
        {
            lock (this)
            {
                _position = at ?? Position;
                _playingSince = null;
                _run++;
            }
        }
    }

    public class MediaQueue
    {
        public string Current { get; internal set; }

        public void Clear() => Current = null;
    }

    public class PlaybackController
    {
        readonly MediaManagerImplementation _manager;

        internal PlaybackController(MediaManagerImplementation manager) => _manager = manager;

        public Task Play()
        {
            _manager.SetStatus(MediaPlayerStatus.Loading);
            if (_manager.SetStatus(MediaPlayerStatus.Playing))
                _manager.StartClock();
            return Task.CompletedTask;
        }

        public Task Pause()
        {
            _manager.StopClock();
            _manager.SetStatus(MediaPlayerStatus.Paused);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            _manager.StopClock(TimeSpan.Zero);
            _manager.SetStatus(MediaPlayerStatus.Stopped);
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.MediaManager.Forms
{
    using Xamarin.Forms;

    /// <summary>The player's surface: its Source becomes the player's current media.</summary>
    public class VideoView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoView), null,
            propertyChanged: (b, o, n) => CrossMediaManager.Current.MediaQueue.Current = (string)n);

        public string Source { get => (string)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    }
}

namespace Plugin.MediaManager.Abstractions.Enums
{
    public enum MediaFileType
    {
        Audio,
        Video
    }

    public enum MediaPlayerStatus
    {
        Stopped,
        Paused,
        Playing,
        Loading,
        Buffering,
        Failed
    }
}

namespace Plugin.MediaManager.Abstractions.EventArguments
{
    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(MediaPlayerStatus status) => Status = status;

        public MediaPlayerStatus Status { get; }
    }

    public class PlayingChangedEventArgs : EventArgs
    {
        public PlayingChangedEventArgs(TimeSpan position, TimeSpan duration)
        {
            Position = position;
            Duration = duration;
        }

        public TimeSpan Position { get; }
        public TimeSpan Duration { get; }
    }

    public class MediaFileFailedEventArgs : EventArgs
    {
        public MediaFileFailedEventArgs(Exception exception) => Exception = exception;

        public Exception Exception { get; }
    }
}
