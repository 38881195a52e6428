// Stand-in for Plugin.MediaManager's player (CrossMediaManager, its queue and playback controller, status events): keeps the player's state; no sound or picture is produced.
using System;
using System.Threading.Tasks;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Abstractions.EventArguments;

namespace Plugin.MediaManager
{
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

        public Task Seek(TimeSpan position) => Task.CompletedTask;

        public Task Stop() => PlaybackController.Stop();

        /// <summary>Playing needs a current media (the one a VideoView was given); without it the play fails.</summary>
        internal void SetStatus(MediaPlayerStatus status)
        {
            if (status == MediaPlayerStatus.Playing && MediaQueue.Current == null)
            {
                MediaFileFailed?.Invoke(this, new MediaFileFailedEventArgs(new InvalidOperationException("No media to play")));
                status = MediaPlayerStatus.Failed;
            }
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(status));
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
            _manager.SetStatus(MediaPlayerStatus.Playing);
            return Task.CompletedTask;
        }

        public Task Pause()
        {
            _manager.SetStatus(MediaPlayerStatus.Paused);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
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
