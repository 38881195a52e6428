// Stand-in for Android.Content.PM.ResolveInfo: the activity an intent resolves to (here only whether there is one).
namespace Android.Content.PM
{
    public partial class ResolveInfo : Java.Lang.Object
    {
    }
}
