/*
 * Exposes the Java class com.solnero.sdk.InApp to managed code: two constructors create its Java
 * peer, and the properties and methods forward to the Java getters, setters, dismiss and
 * handleClick through JNI. Every member looks up its Java method ID once and keeps it in a static
 * field, all against the class reference cached in java_class_handle. Each virtual member also has
 * a static delegate and an n_ entry point, so when Java calls the method on the peer of a managed
 * subclass, control comes back into the managed override. A call on an exact InApp uses normal
 * Java dispatch, while a call from a subclass goes nonvirtually to InApp's own Java code, so an
 * override that calls base does not loop back into itself.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Widget;

namespace Com.Solnero.Sdk
{
    /// <summary>
    /// Binds to com/solnero/sdk/InApp; DoNotGenerateAcw means no Java class is emitted for InApp
    /// itself, because the Java class already exists, while a managed subclass gets its own Java
    /// class, which the constructors create when GetType differs from InApp.
    /// </summary>
    [Register ("com/solnero/sdk/InApp", DoNotGenerateAcw = true)]
    public class InApp : Java.Lang.Object
    {
        /// <summary>
        /// Holds the Java class reference once class_ref has looked it up; zero until first use,
        /// then shared by every instance and every method-ID lookup below.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// The jclass of com/solnero/sdk/InApp, found on first read and cached in
        /// java_class_handle. The cached method IDs are looked up against it, so they always name
        /// InApp's own methods, never a subclass's.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/InApp", ref java_class_handle); }
        }

        /// <summary>
        /// The class used for nonvirtual calls: when a managed subclass reaches a base member, the
        /// call goes to this class's implementation instead of back through the subclass's Java
        /// override.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// Compared with GetType() in each member; equal only when the object is exactly InApp,
        /// which selects the plain virtual JNI call.
        /// </summary>
        protected override Type ThresholdType {
            get { return typeof (InApp); }
        }

        /// <summary>
        /// Wraps an existing Java InApp reference, as the n_ entry points do through
        /// GetObject&lt;InApp&gt;; transfer says whether the wrapper takes over javaReference.
        /// </summary>
        protected InApp (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Method ID of the five-argument Java constructor, filled on the first direct construction
        /// of an exact InApp and reused after.
        /// </summary>
        static IntPtr id_ctor_Landroid_widget_FrameLayout_Ljava_lang_String_ILjava_lang_String_Z;

        /// <summary>
        /// Creates a new Java InApp from a FrameLayout, two strings, an int and a bool, in the
        /// order the Java constructor takes them. The base call starts with no handle, so the body
        /// decides how the Java object is made.
        /// </summary>
        [Register (".ctor", "(Landroid/widget/FrameLayout;Ljava/lang/String;ILjava/lang/String;Z)V", "")]
        public unsafe InApp (FrameLayout p0, string p1, int p2, string p3, bool p4)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle already set here means a Java peer is attached, so making a second Java
            // object is skipped.
            if (Handle != IntPtr.Zero)
                return;

            // Both strings become JNI local references; the finally block deletes them whichever
            // way the constructor leaves, including when the Java constructor throws.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            IntPtr native_p3 = JNIEnv.NewString (p3);
            try {
                // The argument array lives on the stack for this call only; its order and types
                // must match the signature string exactly, or the Java constructor would read
                // mismatched values.
                JValue* __args = stackalloc JValue [5];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (native_p3);
                __args [4] = new JValue (p4);
                // For a managed subclass, the instance is made from the Java class registered for
                // that subclass, found through GetType(), so Java calls to overridden members
                // reach the managed overrides; the signature string picks its matching
                // constructor.
                if (GetType () != typeof (InApp)) {
                    // The Java object is allocated and bound to this wrapper first, with SetHandle
                    // taking over its local reference, so the wrapper already holds the handle
                    // while the Java constructor runs in the next step.
                    SetHandle (
                        JNIEnv.StartCreateInstance (GetType (), "(Landroid/widget/FrameLayout;Ljava/lang/String;ILjava/lang/String;Z)V", __args),
                        JniHandleOwnership.TransferLocalRef);
                    // Runs the Java constructor on the allocated object with the same arguments;
                    // the return skips the exact-InApp path below.
                    JNIEnv.FinishCreateInstance (Handle, "(Landroid/widget/FrameLayout;Ljava/lang/String;ILjava/lang/String;Z)V", __args);
                    return;
                }

                // Exact InApp: the constructor's method ID is looked up once on InApp's class and
                // reused for every later construction.
                if (id_ctor_Landroid_widget_FrameLayout_Ljava_lang_String_ILjava_lang_String_Z == IntPtr.Zero)
                    id_ctor_Landroid_widget_FrameLayout_Ljava_lang_String_ILjava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/widget/FrameLayout;Ljava/lang/String;ILjava/lang/String;Z)V");
                // Same two-step creation as the subclass branch, but against InApp's class and the
                // cached constructor ID.
                SetHandle (
                    JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_widget_FrameLayout_Ljava_lang_String_ILjava_lang_String_Z, __args),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_widget_FrameLayout_Ljava_lang_String_ILjava_lang_String_Z, __args);
            } finally {
                // Only the local references made for this call are dropped; deleting a local
                // reference does not free a Java object that the constructor stored elsewhere.
                JNIEnv.DeleteLocalRef (native_p1);
                JNIEnv.DeleteLocalRef (native_p3);
            }
        }

        /// <summary>
        /// Method ID of the four-argument Java constructor whose last parameter is a
        /// java.util.HashMap.
        /// </summary>
        static IntPtr id_ctor_Ljava_lang_String_ILjava_lang_String_Ljava_util_HashMap_;

        /// <summary>
        /// Creates a Java InApp with no FrameLayout argument, from two strings, an int and a
        /// string-to-string dictionary, following the same peer check and subclass branch as the
        /// first constructor.
        /// </summary>
        [Register (".ctor", "(Ljava/lang/String;ILjava/lang/String;Ljava/util/HashMap;)V", "")]
        public unsafe InApp (string p0, int p1, string p2, IDictionary<string, string> p3)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p2 = JNIEnv.NewString (p2);
            // The dictionary becomes a local reference to a Java map for the call; like the two
            // strings, it is deleted in the finally block.
            IntPtr native_p3 = JavaDictionary<string, string>.ToLocalJniHandle (p3);
            try {
                JValue* __args = stackalloc JValue [4];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (native_p2);
                __args [3] = new JValue (native_p3);
                // As in the first constructor, a managed subclass gets an instance of its own Java
                // class, so its overrides are reachable from Java.
                if (GetType () != typeof (InApp)) {
                    SetHandle (
                        JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;ILjava/lang/String;Ljava/util/HashMap;)V", __args),
                        JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;ILjava/lang/String;Ljava/util/HashMap;)V", __args);
                    return;
                }

                // The four-argument constructor ID is cached on first exact-InApp construction.
                if (id_ctor_Ljava_lang_String_ILjava_lang_String_Ljava_util_HashMap_ == IntPtr.Zero)
                    id_ctor_Ljava_lang_String_ILjava_lang_String_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;ILjava/lang/String;Ljava/util/HashMap;)V");
                SetHandle (
                    JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_ILjava_lang_String_Ljava_util_HashMap_, __args),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_ILjava_lang_String_Ljava_util_HashMap_, __args);
            } finally {
                // All three local references made above are deleted here, after either creation
                // path returns or throws.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p2);
                JNIEnv.DeleteLocalRef (native_p3);
            }
        }

        /// <summary>
        /// Delegate through which Java reaches n_GetClickParameters; made on the first request and
        /// reused after.
        /// </summary>
        static Delegate cb_getClickParameters;

        /// <summary>
        /// Named in the getter's Register attribute; the runtime asks for it when binding a
        /// subclass's Java getClickParameters to managed code, and the delegate it returns becomes
        /// that Java method's body.
        /// </summary>
        static Delegate GetGetClickParametersHandler ()
        {
            if (cb_getClickParameters == null)
                cb_getClickParameters = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetClickParameters);
            return cb_getClickParameters;
        }

        /// <summary>
        /// Finds the managed object for the Java instance without taking over the caller's
        /// reference, reads the virtual ClickParameters, so an override runs if there is one, and
        /// returns a new local reference to a Java map for the Java caller.
        /// </summary>
        static IntPtr n_GetClickParameters (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JavaDictionary<string, string>.ToLocalJniHandle (__this.ClickParameters);
        }

        static Delegate cb_setClickParameters_Ljava_util_HashMap_;

        static Delegate GetSetClickParameters_Ljava_util_HashMap_Handler ()
        {
            if (cb_setClickParameters_Ljava_util_HashMap_ == null)
                cb_setClickParameters_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetClickParameters_Ljava_util_HashMap_);
            return cb_setClickParameters_Ljava_util_HashMap_;
        }

        /// <summary>
        /// The incoming map still belongs to the Java caller, so it is wrapped with DoNotTransfer
        /// and then assigned through the virtual setter, letting a subclass override see it.
        /// </summary>
        static void n_SetClickParameters_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            IDictionary<string, string> p0 = JavaDictionary<string, string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ClickParameters = p0;
        }

        /// <summary>
        /// Method IDs of the getter and setter, each looked up on first use.
        /// </summary>
        static IntPtr id_getClickParameters;
        static IntPtr id_setClickParameters_Ljava_util_HashMap_;

        /// <summary>
        /// The click parameter map of the Java object. get takes over the local reference the Java
        /// getter returns; set passes a temporary Java map that is deleted after the call.
        /// </summary>
        public virtual unsafe IDictionary<string, string> ClickParameters {
            [Register ("getClickParameters", "()Ljava/util/HashMap;", "GetGetClickParametersHandler")]
            get {
                if (id_getClickParameters == IntPtr.Zero)
                    id_getClickParameters = JNIEnv.GetMethodID (class_ref, "getClickParameters", "()Ljava/util/HashMap;");
                // Example: on an exact InApp, GetType() equals ThresholdType and the cached ID is
                // called virtually. On a subclass that calls base.ClickParameters, the line below
                // runs InApp's Java getter directly; a virtual call there would reach the
                // subclass's Java getter, come back through n_GetClickParameters into the
                // override, and repeat.
                if (GetType () == ThresholdType)
                    return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getClickParameters), JniHandleOwnership.TransferLocalRef);
                // This subclass path looks the method ID up on every call instead of using the
                // cached one.
                return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getClickParameters", "()Ljava/util/HashMap;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setClickParameters", "(Ljava/util/HashMap;)V", "GetSetClickParameters_Ljava_util_HashMap_Handler")]
            set {
                if (id_setClickParameters_Ljava_util_HashMap_ == IntPtr.Zero)
                    id_setClickParameters_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "setClickParameters", "(Ljava/util/HashMap;)V");
                // The managed value becomes a local reference that the finally block deletes after
                // either call path returns or throws.
                IntPtr native_value = JavaDictionary<string, string>.ToLocalJniHandle (value);
                try {
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_value);
                    if (GetType () == ThresholdType) {
                        JNIEnv.CallVoidMethod (Handle, id_setClickParameters_Ljava_util_HashMap_, __args);
                        return;
                    }
                    // A subclass's setter call runs InApp's Java setter nonvirtually, for the same
                    // reason as in the getter.
                    JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setClickParameters", "(Ljava/util/HashMap;)V"), __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        /// <summary>
        /// Delegate for Java's getClickZone on a subclass's peer, made once on first request.
        /// </summary>
        static Delegate cb_getClickZone;

        static Delegate GetGetClickZoneHandler ()
        {
            if (cb_getClickZone == null)
                cb_getClickZone = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetClickZone);
            return cb_getClickZone;
        }

        static IntPtr n_GetClickZone (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Returns a new local Java string made from the managed property, which the Java
            // caller receives as the method's result.
            return JNIEnv.NewString (__this.ClickZone);
        }

        static Delegate cb_setClickZone_Ljava_lang_String_;

        static Delegate GetSetClickZone_Ljava_lang_String_Handler ()
        {
            if (cb_setClickZone_Ljava_lang_String_ == null)
                cb_setClickZone_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetClickZone_Ljava_lang_String_);
            return cb_setClickZone_Ljava_lang_String_;
        }

        /// <summary>
        /// The Java string is copied into a managed string without taking over the caller's
        /// reference, then stored through the virtual setter.
        /// </summary>
        static void n_SetClickZone_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ClickZone = p0;
        }

        static IntPtr id_getClickZone;
        static IntPtr id_setClickZone_Ljava_lang_String_;

        /// <summary>
        /// The click zone string of the Java object. get converts the returned Java string and
        /// frees its local reference; set makes a temporary Java string for the call.
        /// </summary>
        public virtual unsafe string ClickZone {
            [Register ("getClickZone", "()Ljava/lang/String;", "GetGetClickZoneHandler")]
            get {
                if (id_getClickZone == IntPtr.Zero)
                    id_getClickZone = JNIEnv.GetMethodID (class_ref, "getClickZone", "()Ljava/lang/String;");
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getClickZone), JniHandleOwnership.TransferLocalRef);
                return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getClickZone", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setClickZone", "(Ljava/lang/String;)V", "GetSetClickZone_Ljava_lang_String_Handler")]
            set {
                if (id_setClickZone_Ljava_lang_String_ == IntPtr.Zero)
                    id_setClickZone_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setClickZone", "(Ljava/lang/String;)V");
                // The temporary Java string is deleted in finally whether the call succeeds or the
                // Java setter throws.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_value);
                    if (GetType () == ThresholdType) {
                        JNIEnv.CallVoidMethod (Handle, id_setClickZone_Ljava_lang_String_, __args);
                        return;
                    }
                    // Subclass path: InApp's own Java setter, called nonvirtually so a managed
                    // override calling base does not recurse.
                    JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setClickZone", "(Ljava/lang/String;)V"), __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        static Delegate cb_getContainer;

        static Delegate GetGetContainerHandler ()
        {
            if (cb_getContainer == null)
                cb_getContainer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetContainer);
            return cb_getContainer;
        }

        /// <summary>
        /// The int result goes straight back to Java; a primitive needs no reference handling.
        /// </summary>
        static int n_GetContainer (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.Container;
        }

        static IntPtr id_getContainer;

        /// <summary>
        /// Read-only int from getContainer; no setter is bound, so Java can only read it through
        /// n_GetContainer.
        /// </summary>
        public virtual int Container {
            [Register ("getContainer", "()I", "GetGetContainerHandler")]
            get {
                if (id_getContainer == IntPtr.Zero)
                    id_getContainer = JNIEnv.GetMethodID (class_ref, "getContainer", "()I");
                // The int comes back as a plain value, so unlike the object getters there is no
                // local reference to take over.
                if (GetType () == ThresholdType)
                    return JNIEnv.CallIntMethod (Handle, id_getContainer);
                return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getContainer", "()I"));
            }
        }

        static Delegate cb_getCustomParameters;

        static Delegate GetGetCustomParametersHandler ()
        {
            if (cb_getCustomParameters == null)
                cb_getCustomParameters = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCustomParameters);
            return cb_getCustomParameters;
        }

        /// <summary>
        /// Hands Java a new local reference to a map built from the managed CustomParameters.
        /// </summary>
        static IntPtr n_GetCustomParameters (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JavaDictionary<string, string>.ToLocalJniHandle (__this.CustomParameters);
        }

        static IntPtr id_getCustomParameters;

        /// <summary>
        /// Read-only string map from getCustomParameters; unlike ClickParameters and
        /// DisplayParameters, no setter is bound.
        /// </summary>
        public virtual IDictionary<string, string> CustomParameters {
            [Register ("getCustomParameters", "()Ljava/util/HashMap;", "GetGetCustomParametersHandler")]
            get {
                if (id_getCustomParameters == IntPtr.Zero)
                    id_getCustomParameters = JNIEnv.GetMethodID (class_ref, "getCustomParameters", "()Ljava/util/HashMap;");
                if (GetType () == ThresholdType)
                    return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getCustomParameters), JniHandleOwnership.TransferLocalRef);
                return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCustomParameters", "()Ljava/util/HashMap;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getDisplayParameters;

        static Delegate GetGetDisplayParametersHandler ()
        {
            if (cb_getDisplayParameters == null)
                cb_getDisplayParameters = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDisplayParameters);
            return cb_getDisplayParameters;
        }

        static IntPtr n_GetDisplayParameters (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JavaDictionary<string, string>.ToLocalJniHandle (__this.DisplayParameters);
        }

        static Delegate cb_setDisplayParameters_Ljava_util_HashMap_;

        static Delegate GetSetDisplayParameters_Ljava_util_HashMap_Handler ()
        {
            if (cb_setDisplayParameters_Ljava_util_HashMap_ == null)
                cb_setDisplayParameters_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDisplayParameters_Ljava_util_HashMap_);
            return cb_setDisplayParameters_Ljava_util_HashMap_;
        }

        /// <summary>
        /// The caller keeps its map reference; the wrapped dictionary goes through the virtual
        /// setter so an override sees it.
        /// </summary>
        static void n_SetDisplayParameters_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            IDictionary<string, string> p0 = JavaDictionary<string, string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.DisplayParameters = p0;
        }

        static IntPtr id_getDisplayParameters;
        static IntPtr id_setDisplayParameters_Ljava_util_HashMap_;

        /// <summary>
        /// The display parameter map, with the same get and set handling as ClickParameters: the
        /// getter takes over the returned reference and the setter deletes its temporary map in
        /// finally.
        /// </summary>
        public virtual unsafe IDictionary<string, string> DisplayParameters {
            [Register ("getDisplayParameters", "()Ljava/util/HashMap;", "GetGetDisplayParametersHandler")]
            get {
                if (id_getDisplayParameters == IntPtr.Zero)
                    id_getDisplayParameters = JNIEnv.GetMethodID (class_ref, "getDisplayParameters", "()Ljava/util/HashMap;");
                if (GetType () == ThresholdType)
                    return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getDisplayParameters), JniHandleOwnership.TransferLocalRef);
                return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDisplayParameters", "()Ljava/util/HashMap;")), JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setDisplayParameters", "(Ljava/util/HashMap;)V", "GetSetDisplayParameters_Ljava_util_HashMap_Handler")]
            set {
                if (id_setDisplayParameters_Ljava_util_HashMap_ == IntPtr.Zero)
                    id_setDisplayParameters_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "setDisplayParameters", "(Ljava/util/HashMap;)V");
                IntPtr native_value = JavaDictionary<string, string>.ToLocalJniHandle (value);
                try {
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_value);
                    // An exact InApp makes a virtual call with the cached ID; a subclass falls
                    // through to the nonvirtual call on InApp's class.
                    if (GetType () == ThresholdType) {
                        JNIEnv.CallVoidMethod (Handle, id_setDisplayParameters_Ljava_util_HashMap_, __args);
                        return;
                    }
                    JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDisplayParameters", "(Ljava/util/HashMap;)V"), __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        static Delegate cb_getDisplayTemplate;

        static Delegate GetGetDisplayTemplateHandler ()
        {
            if (cb_getDisplayTemplate == null)
                cb_getDisplayTemplate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDisplayTemplate);
            return cb_getDisplayTemplate;
        }

        /// <summary>
        /// Returns a new Java string built from the managed DisplayTemplate for the Java caller.
        /// </summary>
        static IntPtr n_GetDisplayTemplate (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.DisplayTemplate);
        }

        static IntPtr id_getDisplayTemplate;

        /// <summary>
        /// Read-only template string from getDisplayTemplate; the returned local reference is freed
        /// once its text is copied.
        /// </summary>
        public virtual string DisplayTemplate {
            [Register ("getDisplayTemplate", "()Ljava/lang/String;", "GetGetDisplayTemplateHandler")]
            get {
                if (id_getDisplayTemplate == IntPtr.Zero)
                    id_getDisplayTemplate = JNIEnv.GetMethodID (class_ref, "getDisplayTemplate", "()Ljava/lang/String;");
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDisplayTemplate), JniHandleOwnership.TransferLocalRef);
                return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDisplayTemplate", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getId;

        static Delegate GetGetIdHandler ()
        {
            if (cb_getId == null)
                cb_getId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetId);
            return cb_getId;
        }

        /// <summary>
        /// Returns a new Java string built from the managed Id, so a subclass override of Id is
        /// what Java sees.
        /// </summary>
        static IntPtr n_GetId (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.Id);
        }

        static IntPtr id_getId;

        /// <summary>
        /// Read-only id string from getId, copied into a managed string with the local reference
        /// then released.
        /// </summary>
        public virtual string Id {
            [Register ("getId", "()Ljava/lang/String;", "GetGetIdHandler")]
            get {
                if (id_getId == IntPtr.Zero)
                    id_getId = JNIEnv.GetMethodID (class_ref, "getId", "()Ljava/lang/String;");
                if (GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getId), JniHandleOwnership.TransferLocalRef);
                return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_isControlGroup;

        static Delegate GetIsControlGroupHandler ()
        {
            if (cb_isControlGroup == null)
                cb_isControlGroup = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsControlGroup);
            return cb_isControlGroup;
        }

        /// <summary>
        /// Returns the managed flag, so a subclass override decides what Java's isControlGroup
        /// yields.
        /// </summary>
        static bool n_IsControlGroup (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsControlGroup;
        }

        static IntPtr id_isControlGroup;

        /// <summary>
        /// Read-only flag from isControlGroup; the JNI boolean arrives as a C# bool, with no
        /// reference to manage.
        /// </summary>
        public virtual bool IsControlGroup {
            [Register ("isControlGroup", "()Z", "GetIsControlGroupHandler")]
            get {
                if (id_isControlGroup == IntPtr.Zero)
                    id_isControlGroup = JNIEnv.GetMethodID (class_ref, "isControlGroup", "()Z");
                if (GetType () == ThresholdType)
                    return JNIEnv.CallBooleanMethod (Handle, id_isControlGroup);
                return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isControlGroup", "()Z"));
            }
        }

        static Delegate cb_getLayout;

        static Delegate GetGetLayoutHandler ()
        {
            if (cb_getLayout == null)
                cb_getLayout = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLayout);
            return cb_getLayout;
        }

        /// <summary>
        /// Hands Java a local reference to the FrameLayout the managed Layout property returns.
        /// </summary>
        static IntPtr n_GetLayout (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.Layout);
        }

        static IntPtr id_getLayout;

        /// <summary>
        /// The FrameLayout from getLayout, wrapped as a managed FrameLayout that takes over the
        /// returned local reference.
        /// </summary>
        public virtual FrameLayout Layout {
            [Register ("getLayout", "()Landroid/widget/FrameLayout;", "GetGetLayoutHandler")]
            get {
                if (id_getLayout == IntPtr.Zero)
                    id_getLayout = JNIEnv.GetMethodID (class_ref, "getLayout", "()Landroid/widget/FrameLayout;");
                if (GetType () == ThresholdType)
                    return Java.Lang.Object.GetObject<FrameLayout> (JNIEnv.CallObjectMethod (Handle, id_getLayout), JniHandleOwnership.TransferLocalRef);
                return Java.Lang.Object.GetObject<FrameLayout> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLayout", "()Landroid/widget/FrameLayout;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_dismiss;

        static Delegate GetDismissHandler ()
        {
            if (cb_dismiss == null)
                cb_dismiss = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Dismiss);
            return cb_dismiss;
        }

        /// <summary>
        /// Entered when Java calls dismiss on a subclass's peer; runs the virtual Dismiss, so a
        /// managed override replaces or extends it.
        /// </summary>
        static void n_Dismiss (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Dismiss ();
        }

        static IntPtr id_dismiss;

        /// <summary>
        /// Calls the Java dismiss. An override can run its own code and call base, which reaches
        /// InApp's Java dismiss through the nonvirtual branch rather than looping back into the
        /// override.
        /// </summary>
        [Register ("dismiss", "()V", "GetDismissHandler")]
        public virtual void Dismiss ()
        {
            if (id_dismiss == IntPtr.Zero)
                id_dismiss = JNIEnv.GetMethodID (class_ref, "dismiss", "()V");
            if (GetType () == ThresholdType) {
                JNIEnv.CallVoidMethod (Handle, id_dismiss);
                return;
            }
            // The ID for this nonvirtual call is looked up each time rather than cached.
            JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "dismiss", "()V"));
        }

        static Delegate cb_handleClick;

        static Delegate GetHandleClickHandler ()
        {
            if (cb_handleClick == null)
                cb_handleClick = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_HandleClick);
            return cb_handleClick;
        }

        /// <summary>
        /// Entered when Java calls handleClick on a subclass's peer; the managed HandleClick runs,
        /// override first.
        /// </summary>
        static void n_HandleClick (IntPtr jnienv, IntPtr native__this)
        {
            InApp __this = Java.Lang.Object.GetObject<InApp> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.HandleClick ();
        }

        static IntPtr id_handleClick;

        /// <summary>
        /// Calls the Java handleClick, with the same exact-type and subclass dispatch as Dismiss,
        /// so base calls from an override reach InApp's Java code.
        /// </summary>
        [Register ("handleClick", "()V", "GetHandleClickHandler")]
        public virtual void HandleClick ()
        {
            if (id_handleClick == IntPtr.Zero)
                id_handleClick = JNIEnv.GetMethodID (class_ref, "handleClick", "()V");
            if (GetType () == ThresholdType) {
                JNIEnv.CallVoidMethod (Handle, id_handleClick);
                return;
            }
            JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleClick", "()V"));
        }
    }
}
