// Stand-in for Android.Widget.FrameLayout: a layout the binding hands to Java by reference (nothing is laid out here).
using System;
using Android.Runtime;

namespace Android.Widget
{
    public partial class FrameLayout : Java.Lang.Object
    {
        public FrameLayout()
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
