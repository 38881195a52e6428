using System;
using Android.Runtime;

namespace Com.Solnero.Sdk
{
    /// <summary>
    /// The SDK's entry point, got per context with Get. Its members are final in Java, so each call
    /// goes straight to the Java method, with no managed override to dispatch to.
    /// </summary>
    [Register ("com/solnero/sdk/GALVONIX", DoNotGenerateAcw=true)]
    public partial class GALVONIX : global::Java.Lang.Object
    {
        /// <summary>
        /// The answer of an asynchronous request (an id, a token, a location). Java generics are
        /// erased, so the result arrives as a Java.Lang.Object; a string's ToString gives its text.
        /// </summary>
        [Register ("com/solnero/sdk/GALVONIX$Callback", "", "Com.Solnero.Sdk.GALVONIX/ICallbackInvoker")]
        [global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
        public interface ICallback : IJavaObject
        {
            [Register ("onResult", "(Ljava/lang/Object;)V", "GetOnResult_Ljava_lang_Object_Handler:Com.Solnero.Sdk.GALVONIX/ICallbackInvoker, Android-SDK")]
            void OnResult (global::Java.Lang.Object p0);
        }

        /// <summary>
        /// Wraps a Java Callback handed to managed code, and holds the handler through which Java
        /// reaches a managed implementation's OnResult.
        /// </summary>
        [Register ("com/solnero/sdk/GALVONIX$Callback", DoNotGenerateAcw=true)]
        internal class ICallbackInvoker : global::Java.Lang.Object, ICallback
        {
            static IntPtr java_class_ref = JNIEnv.FindClass ("com/solnero/sdk/GALVONIX$Callback");

            IntPtr class_ref;

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (ICallbackInvoker); }
            }

            static IntPtr Validate (IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                    throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance (handle), "com.solnero.sdk.GALVONIX.Callback"));
                return handle;
            }

            protected override void Dispose (bool disposing)
            {
                if (this.class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef (this.class_ref);
                this.class_ref = IntPtr.Zero;
                base.Dispose (disposing);
            }

            public ICallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
            {
                IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
                this.class_ref = JNIEnv.NewGlobalRef (local_ref);
                JNIEnv.DeleteLocalRef (local_ref);
            }

            static Delegate cb_onResult_Ljava_lang_Object_;
#pragma warning disable 0169
            static Delegate GetOnResult_Ljava_lang_Object_Handler ()
            {
                if (cb_onResult_Ljava_lang_Object_ == null)
                    cb_onResult_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnResult_Ljava_lang_Object_);
                return cb_onResult_Ljava_lang_Object_;
            }

            /// <summary>
            /// Entered from Java with the result. Both references belong to the Java caller, hence
            /// DoNotTransfer.
            /// </summary>
            static void n_OnResult_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                ICallback __this = global::Java.Lang.Object.GetObject<ICallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
                __this.OnResult (p0);
            }
#pragma warning restore 0169

            IntPtr id_onResult_Ljava_lang_Object_;
            public unsafe void OnResult (global::Java.Lang.Object p0)
            {
                if (id_onResult_Ljava_lang_Object_ == IntPtr.Zero)
                    id_onResult_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "onResult", "(Ljava/lang/Object;)V");
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (p0);
                JNIEnv.CallVoidMethod (Handle, id_onResult_Ljava_lang_Object_, __args);
            }
        }

        /// <summary>
        /// The callback of Inbox.GetMessage, named by the binding as a type only.
        /// </summary>
        [Register ("com/solnero/sdk/GALVONIX$MessageCallback", "", "Com.Solnero.Sdk.GALVONIX/IMessageCallbackInvoker")]
        public interface IMessageCallback : IJavaObject
        {
        }

        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/GALVONIX", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (GALVONIX); }
        }

        protected GALVONIX (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_get_Landroid_content_Context_;
        /// <summary>
        /// The SDK's instance for the context. The returned local reference is taken over by the
        /// wrapper.
        /// </summary>
        [Register ("get", "(Landroid/content/Context;)Lcom/solnero/sdk/GALVONIX;", "")]
        public static unsafe GALVONIX Get (global::Android.Content.Context p0)
        {
            if (id_get_Landroid_content_Context_ == IntPtr.Zero)
                id_get_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "get", "(Landroid/content/Context;)Lcom/solnero/sdk/GALVONIX;");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return global::Java.Lang.Object.GetObject<GALVONIX> (JNIEnv.CallStaticObjectMethod (class_ref, id_get_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
        }

        static IntPtr id_updateDeviceInfo_Landroid_os_Bundle_;
        /// <summary>
        /// Sets the device's tags: each key of the bundle to its value, other tags unchanged.
        /// </summary>
        [Register ("updateDeviceInfo", "(Landroid/os/Bundle;)V", "")]
        public unsafe void UpdateDeviceInfo (global::Android.OS.Bundle p0)
        {
            if (id_updateDeviceInfo_Landroid_os_Bundle_ == IntPtr.Zero)
                id_updateDeviceInfo_Landroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "updateDeviceInfo", "(Landroid/os/Bundle;)V");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod (Handle, id_updateDeviceInfo_Landroid_os_Bundle_, __args);
        }

        static IntPtr id_trackEvent_J;
        [Register ("trackEvent", "(J)V", "")]
        public unsafe void TrackEvent (long p0)
        {
            if (id_trackEvent_J == IntPtr.Zero)
                id_trackEvent_J = JNIEnv.GetMethodID (class_ref, "trackEvent", "(J)V");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod (Handle, id_trackEvent_J, __args);
        }

        static IntPtr id_trackViewAppear_Ljava_lang_String_;
        /// <summary>
        /// Tells the SDK the named view is now shown.
        /// </summary>
        [Register ("trackViewAppear", "(Ljava/lang/String;)V", "")]
        public unsafe void TrackViewAppear (string p0)
        {
            if (id_trackViewAppear_Ljava_lang_String_ == IntPtr.Zero)
                id_trackViewAppear_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "trackViewAppear", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                JNIEnv.CallVoidMethod (Handle, id_trackViewAppear_Ljava_lang_String_, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static IntPtr id_trackViewDisappear_Ljava_lang_String_;
        /// <summary>
        /// Tells the SDK the named view is left.
        /// </summary>
        [Register ("trackViewDisappear", "(Ljava/lang/String;)V", "")]
        public unsafe void TrackViewDisappear (string p0)
        {
            if (id_trackViewDisappear_Ljava_lang_String_ == IntPtr.Zero)
                id_trackViewDisappear_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "trackViewDisappear", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                JNIEnv.CallVoidMethod (Handle, id_trackViewDisappear_Ljava_lang_String_, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static IntPtr id_getDeviceId_Lcom_solnero_sdk_GALVONIX_Callback_;
        /// <summary>
        /// Asks for the SDK's id of this device; it comes back, as a Java String, through the
        /// callback's OnResult.
        /// </summary>
        [Register ("getDeviceId", "(Lcom/solnero/sdk/GALVONIX$Callback;)V", "")]
        public unsafe void GetDeviceId (ICallback p0)
        {
            if (id_getDeviceId_Lcom_solnero_sdk_GALVONIX_Callback_ == IntPtr.Zero)
                id_getDeviceId_Lcom_solnero_sdk_GALVONIX_Callback_ = JNIEnv.GetMethodID (class_ref, "getDeviceId", "(Lcom/solnero/sdk/GALVONIX$Callback;)V");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod (Handle, id_getDeviceId_Lcom_solnero_sdk_GALVONIX_Callback_, __args);
        }

        static IntPtr id_getPushToken_Lcom_solnero_sdk_GALVONIX_Callback_;
        /// <summary>
        /// Asks for the push token the push plugin registered; it comes back, as a Java String,
        /// through the callback's OnResult, again each time the plugin gets a new one.
        /// </summary>
        [Register ("getPushToken", "(Lcom/solnero/sdk/GALVONIX$Callback;)V", "")]
        public unsafe void GetPushToken (ICallback p0)
        {
            if (id_getPushToken_Lcom_solnero_sdk_GALVONIX_Callback_ == IntPtr.Zero)
                id_getPushToken_Lcom_solnero_sdk_GALVONIX_Callback_ = JNIEnv.GetMethodID (class_ref, "getPushToken", "(Lcom/solnero/sdk/GALVONIX$Callback;)V");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod (Handle, id_getPushToken_Lcom_solnero_sdk_GALVONIX_Callback_, __args);
        }
    }
}
