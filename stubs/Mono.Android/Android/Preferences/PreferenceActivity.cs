// Stand-in for Android.Preferences.PreferenceActivity: an activity showing preferences (a plain activity here).
using System;
using Android.Runtime;

namespace Android.Preferences
{
    public partial class PreferenceActivity : Android.App.Activity
    {
        public PreferenceActivity()
        {
        }

        protected PreferenceActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
