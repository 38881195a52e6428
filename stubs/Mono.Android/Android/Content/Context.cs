// Stand-in for Mono.Android's Android.Content.Context: the services a context hands out.
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public PackageManager PackageManager { get; } = new PackageManager();
        public Resources Resources { get; } = new Resources();
    }

    public partial class ContentResolver
    {
    }
}
