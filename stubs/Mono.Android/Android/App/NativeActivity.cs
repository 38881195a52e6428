// Stand-in for Android.App.NativeActivity: an activity run by native code (a plain activity here).
using System;
using Android.Runtime;

namespace Android.App
{
    public partial class NativeActivity : Android.App.Activity
    {
        public NativeActivity()
        {
        }

        protected NativeActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
