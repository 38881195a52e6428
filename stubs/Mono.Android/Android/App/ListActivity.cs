// Stand-in for Android.App.ListActivity: an activity showing a list (a plain activity here).
using System;
using Android.Runtime;

namespace Android.App
{
    public partial class ListActivity : Android.App.Activity
    {
        public ListActivity()
        {
        }

        protected ListActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
