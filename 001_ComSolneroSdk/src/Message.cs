using System;
using Android.Runtime;

namespace Com.Solnero.Sdk
{
    /// <summary>
    /// A message of the inbox. The binding names it only as the element type of Inbox's arrays, so
    /// only its peer members are bound.
    /// </summary>
    [Register ("com/solnero/sdk/Message", DoNotGenerateAcw=true)]
    public class Message : global::Java.Lang.Object
    {
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/Message", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (Message); }
        }

        protected Message (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
