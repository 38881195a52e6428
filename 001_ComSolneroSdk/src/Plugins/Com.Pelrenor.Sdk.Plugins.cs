/*
 * Lets managed code call a Java object that implements the plugin interface IADMPlugin through
 * JNI, and lets Java call a managed implementation of it. The constructor first checks that the
 * handle is an instance of the Java interface. It then keeps a global reference to the object's
 * actual class, which ThresholdClass returns, every method ID is looked up against, and Dispose
 * releases. Each interface member pairs an instance method that calls into Java with a static n_
 * callback, reached through its handler, that unwraps the Java arguments and calls the managed
 * member.
 */
using Android.Runtime;
using System;

namespace Com.Solnero.Sdk.Plugins
{
    [global::Android.Runtime.RegisterAttribute ("com/solnero/sdk/plugins/ADMPlugin", DoNotGenerateAcw=true)]
    internal class IADMPluginInvoker : global::Java.Lang.Object, global::Com.Solnero.Sdk.Plugins.IADMPlugin
    {
        /// <summary>
        /// Interface class, looked up when the type is first initialized; only Validate uses it,
        /// for the instance check.
        /// </summary>
        static IntPtr java_class_ref = JNIEnv.FindClass ("com/solnero/sdk/plugins/ADMPlugin");

        /// <summary>
        /// Global reference to the wrapped object's runtime class, set in the constructor and
        /// zeroed by Dispose. Method IDs are resolved against it, so they can come from the
        /// implementing class.
        /// </summary>
        IntPtr class_ref;

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (IADMPluginInvoker); }
        }

        /// <summary>
        /// Hides the inherited GetObject and returns the handle's wrapper typed as IADMPlugin.
        /// </summary>
        public static new IADMPlugin GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Plugins.IADMPlugin> (handle, transfer);
        }

        /// <summary>
        /// Runs inside the base constructor's argument list, so a handle of the wrong Java type
        /// throws InvalidCastException before the base binds it. The message names the object's
        /// real class and com.solnero.sdk.plugins.ADMPlugin.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "com.solnero.sdk.plugins.ADMPlugin"));
            return handle;
        }

        /// <summary>
        /// Deletes the global class reference before base disposal. Resetting it to zero makes a
        /// repeated Dispose skip the delete.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        public IADMPluginInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // The base constructor has already set Handle. GetObjectClass returns a local
            // reference, which does not outlive the current JNI call, so it is turned into a
            // global one and the local copy is freed.
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }

        static Delegate cb_isSupported_Landroid_content_Context_;
#pragma warning disable 0169
        static Delegate GetIsSupported_Landroid_content_Context_Handler ()
        {
            if (cb_isSupported_Landroid_content_Context_ == null)
                cb_isSupported_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsSupported_Landroid_content_Context_);
            return cb_isSupported_Landroid_content_Context_;
        }

        static bool n_IsSupported_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Solnero.Sdk.Plugins.IADMPlugin __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Plugins.IADMPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
            bool __ret = __this.IsSupported (p0);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Per instance rather than static, because it is resolved from this object's class_ref. It
        /// stays zero until the first IsSupported call.
        /// </summary>
        IntPtr id_isSupported_Landroid_content_Context_;
        public unsafe bool IsSupported (global::Android.Content.Context p0)
        {
            if (id_isSupported_Landroid_content_Context_ == IntPtr.Zero)
                id_isSupported_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "isSupported", "(Landroid/content/Context;)Z");
            // The single argument goes in a stack-allocated JValue array that lives only for this
            // call.
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallBooleanMethod (Handle, id_isSupported_Landroid_content_Context_, __args);
        }

        static Delegate cb_unregister_Landroid_content_Context_;
#pragma warning disable 0169
        static Delegate GetUnregister_Landroid_content_Context_Handler ()
        {
            if (cb_unregister_Landroid_content_Context_ == null)
                cb_unregister_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_Unregister_Landroid_content_Context_);
            return cb_unregister_Landroid_content_Context_;
        }

        static bool n_Unregister_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // Java-side entry: wraps the receiver and the Context without owning their references,
            // then hands the managed Unregister result back to Java.
            global::Com.Solnero.Sdk.Plugins.IADMPlugin __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Plugins.IADMPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
            bool __ret = __this.Unregister (p0);
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_unregister_Landroid_content_Context_;
        public unsafe bool Unregister (global::Android.Content.Context p0)
        {
            if (id_unregister_Landroid_content_Context_ == IntPtr.Zero)
                id_unregister_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "unregister", "(Landroid/content/Context;)Z");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallBooleanMethod (Handle, id_unregister_Landroid_content_Context_, __args);
        }

        static Delegate cb_register_Landroid_content_Context_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetRegister_Landroid_content_Context_Ljava_lang_String_Handler ()
        {
            if (cb_register_Landroid_content_Context_Ljava_lang_String_ == null)
                cb_register_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Register_Landroid_content_Context_Ljava_lang_String_);
            return cb_register_Landroid_content_Context_Ljava_lang_String_;
        }

        static IntPtr n_Register_Landroid_content_Context_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Solnero.Sdk.Plugins.IADMPlugin __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Plugins.IADMPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
            // Copies the Java string into a managed string without freeing native_p1, which the
            // caller owns. The managed result goes back as a new Java string.
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            string __ret = __this.Register (p0, p1);
            return JNIEnv.NewString (__ret);
        }
#pragma warning restore 0169

        IntPtr id_register_Landroid_content_Context_Ljava_lang_String_;
        public unsafe string Register (global::Android.Content.Context p0, string p1)
        {
            if (id_register_Landroid_content_Context_Ljava_lang_String_ == IntPtr.Zero)
                id_register_Landroid_content_Context_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "register", "(Landroid/content/Context;Ljava/lang/String;)Ljava/lang/String;");
            // native_p1 is a local reference made for this call and deleted after it. GetString
            // frees the returned reference because it receives TransferLocalRef.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (native_p1);
            var __rm = JNIEnv.CallObjectMethod (Handle, id_register_Landroid_content_Context_Ljava_lang_String_, __args);
            string __retval = JNIEnv.GetString (__rm, JniHandleOwnership.TransferLocalRef);
            JNIEnv.DeleteLocalRef (native_p1);
            return __retval;
        }

        static Delegate cb_getPluginVersion;
#pragma warning disable 0169
        static Delegate GetGetPluginVersionHandler ()
        {
            if (cb_getPluginVersion == null)
                cb_getPluginVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPluginVersion);
            return cb_getPluginVersion;
        }

        static int n_GetPluginVersion (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Solnero.Sdk.Plugins.IADMPlugin __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Plugins.IADMPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            int __ret = __this.PluginVersion;
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_getPluginVersion;
        public unsafe int PluginVersion {
            get {
                if (id_getPluginVersion == IntPtr.Zero)
                    id_getPluginVersion = JNIEnv.GetMethodID (class_ref, "getPluginVersion", "()I");
                // The value is not cached: each read calls getPluginVersion through JNI.
                return JNIEnv.CallIntMethod (Handle, id_getPluginVersion);
            }
        }

    }
}
