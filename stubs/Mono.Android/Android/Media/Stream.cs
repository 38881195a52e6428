// Stand-in for Android.Media.Stream: the audio streams the volume keys can control.
namespace Android.Media
{
    public enum Stream
    {
        Ring = 2,
        Music = 3,
    }
}
