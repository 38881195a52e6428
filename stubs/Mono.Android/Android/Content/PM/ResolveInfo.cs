// Stand-in for Android.Content.PM.ResolveInfo: the activity an intent resolves to (here only its package).
namespace Android.Content.PM
{
    public partial class ResolveInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }
}
