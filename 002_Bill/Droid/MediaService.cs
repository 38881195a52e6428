using Android.App;
using Bill.Services.Abstract;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>Before a video plays: the volume keys then set the media volume, not the ringer's.</summary>
    public class MediaService : IMediaService
    {
        public void Initialize() => ((Activity)Forms.Context).VolumeControlStream = Android.Media.Stream.Music;
    }
}
