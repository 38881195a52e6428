/*
 * Binds an abstract Java class so that managed subclasses can answer its two Java methods, each of
 * which takes an Android Context and returns a string. Each abstract method's Register attribute
 * names a connector method. The connector builds and caches a delegate to a static n_ method. Java
 * calls land in that n_ method, which wraps the raw receiver and context handles as managed peers,
 * calls the subclass's override, and turns the returned managed string into a new Java string
 * handle. The class handle is looked up by name and kept in java_class_handle.
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk
{
    /// <summary>
    /// The abstract Java class an app extends to give the SDK its partner id and private key.
    /// Java objects of it handed to managed code are wrapped by AccIdsContentProviderInvoker.
    /// </summary>
    [Register ("com/solnero/sdk/AccIdsContentProvider", DoNotGenerateAcw=true)]
    public abstract class AccIdsContentProvider : global::Java.Lang.Object
    {
        /// <summary>
        /// class_ref passes this by ref, so FindClass can store the class it finds here and later
        /// reads reuse it.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/AccIdsContentProvider", ref java_class_handle); }
        }

        /// <summary>
        /// Gives the Java.Lang.Object base the Java class that marks this bound level, paired with
        /// ThresholdType below.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (AccIdsContentProvider); }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object, and transfer says
        /// whether the new peer takes over the JNI reference.
        /// </summary>
        protected AccIdsContentProvider (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Holds the connector's delegate once built, so that every later request returns the same
        /// one.
        /// </summary>
        static Delegate cb_getPartnerId_Landroid_content_Context_;
#pragma warning disable 0169
        /// <summary>
        /// This is the connector named in GetPartnerId's Register attribute. The runtime asks it
        /// for the native entry point when it registers the Java method.
        /// </summary>
        static Delegate GetGetPartnerId_Landroid_content_Context_Handler ()
        {
            if (cb_getPartnerId_Landroid_content_Context_ == null)
                cb_getPartnerId_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetPartnerId_Landroid_content_Context_);
            return cb_getPartnerId_Landroid_content_Context_;
        }

        /// <summary>
        /// Entered from Java; the returned string goes back as a new local reference.
        /// </summary>
        static IntPtr n_GetPartnerId_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // DoNotTransfer is used because the receiver and argument references belong to the
            // Java caller, so the peers neither take them over nor delete them.
            AccIdsContentProvider __this = global::Java.Lang.Object.GetObject<AccIdsContentProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
            // The override's managed string becomes a new Java string, and its handle is what Java
            // receives as the method's result.
            return JNIEnv.NewString (__this.GetPartnerId (p0));
        }
#pragma warning restore 0169

        /// <summary>
        /// The Java method name, its JNI signature (a Context in, a String out) and the connector
        /// that supplies the native entry point.
        /// </summary>
        [Register ("getPartnerId", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetPartnerId_Landroid_content_Context_Handler")]
        protected abstract string GetPartnerId (global::Android.Content.Context p0);

        static Delegate cb_getPrivateKey_Landroid_content_Context_;
#pragma warning disable 0169
        /// <summary>
        /// This is the same connector pattern as the partner id, for getPrivateKey, with its own
        /// cached delegate.
        /// </summary>
        static Delegate GetGetPrivateKey_Landroid_content_Context_Handler ()
        {
            if (cb_getPrivateKey_Landroid_content_Context_ == null)
                cb_getPrivateKey_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetPrivateKey_Landroid_content_Context_);
            return cb_getPrivateKey_Landroid_content_Context_;
        }

        static IntPtr n_GetPrivateKey_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // Both handles are wrapped without taking ownership, as in the partner id path, before
            // the override is called.
            AccIdsContentProvider __this = global::Java.Lang.Object.GetObject<AccIdsContentProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetPrivateKey (p0));
        }
#pragma warning restore 0169

        [Register ("getPrivateKey", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetPrivateKey_Landroid_content_Context_Handler")]
        protected abstract string GetPrivateKey (global::Android.Content.Context p0);
    }
}
