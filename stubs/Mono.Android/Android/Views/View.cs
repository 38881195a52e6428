// Stand-in for Android.Views.View and ViewGroup: the views of the app's renderers; the platform's stand-in hands them the phone's touches (a group may intercept those meant for its children).
using System;
using Android.Content;
using Android.OS;

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>A touch on this view; true when the view takes it (and the rest of its gesture).</summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public bool PostDelayed(Action action, long delayMillis) => new Handler(Looper.MainLooper).PostDelayed(action, delayMillis);
    }

    public partial class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>Sees each touch meant for a child first; true takes the rest of the gesture from the child.</summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
    }
}
