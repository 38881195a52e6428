// Stand-in for Android.Content.ContextWrapper (part the Forms platform stand-in and the binding runtime need; the rest lives beside it).
using System;
using Android.Runtime;

namespace Android.Content
{
    public partial class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
