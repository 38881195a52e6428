// Stand-in for Mono.Android's Android.Content.Context: the services a context hands out.
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public partial class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public PackageManager PackageManager { get; } = new PackageManager();
        public Resources Resources { get; } = new Resources();
    }

    public partial class ContentResolver
    {
    }
}
