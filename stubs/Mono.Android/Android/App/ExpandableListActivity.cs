// Stand-in for Android.App.ExpandableListActivity: an activity showing an expandable list (a plain activity here).
using System;
using Android.Runtime;

namespace Android.App
{
    public partial class ExpandableListActivity : Android.App.Activity
    {
        public ExpandableListActivity()
        {
        }

        protected ExpandableListActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
