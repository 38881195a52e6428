// Stand-in for Android.Content.PM.ApplicationInfo: the installed app's entry (its flags say how it was built: the host installs it debuggable or not).
namespace Android.Content.PM
{
    public partial class ApplicationInfo : Java.Lang.Object
    {
        public ApplicationInfoFlags Flags { get; set; }
    }
}
