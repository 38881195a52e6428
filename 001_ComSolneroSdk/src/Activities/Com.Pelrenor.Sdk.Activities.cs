/*
 * Binds six Java activity classes to managed classes, each over a different Android activity base,
 * and exposes each class's Java getGALVONIX getter as a virtual GALVONIX property. Every class
 * follows the same pattern and keeps its own static caches. class_ref finds and keeps the Java
 * class, the public constructor builds the Java object in two steps, and the getter resolves its
 * method ID once and then calls into Java. Calls also run the other way: the runtime takes a
 * delegate from GetGetGALVONIXHandler, so a Java call to getGALVONIX lands in n_GetGALVONIX, which
 * reads the managed property and lets a C# override answer Java. The classes share no state with
 * one another.
 */
using Android.Runtime;
using System;

namespace Com.Solnero.Sdk.Activities
{
    /// <summary>
    /// Managed peer for the Java class named here. DoNotGenerateAcw means no Java wrapper is
    /// generated for this type, so that Java class must already exist in the app. Its getGALVONIX
    /// method is exposed as the GALVONIX property.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/solnero/sdk/activities/GALVONIXAccountAuthenticatorActivity", DoNotGenerateAcw=true)]
    public class GALVONIXAccountAuthenticatorActivity : global::Android.Accounts.AccountAuthenticatorActivity
    {

        /// <summary>
        /// Starts at IntPtr.Zero. class_ref passes it by ref to JNIEnv.FindClass, which stores the
        /// found class there on the first read, so later reads skip the lookup by name.
        /// </summary>
        internal static IntPtr java_class_handle;
        /// <summary>
        /// ThresholdClass, the constructor and the GALVONIX getter all read this, so every JNI
        /// lookup in this class resolves against the same cached Java class.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/activities/GALVONIXAccountAuthenticatorActivity", ref java_class_handle); }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the binding runtime which Java class and managed
        /// type this wrapper stands for. The GALVONIX getter compares against them to choose between
        /// a virtual and a non-virtual call.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (GALVONIXAccountAuthenticatorActivity); }
        }

        /// <summary>
        /// The runtime uses this to wrap a Java object that already exists instead of creating one.
        /// transfer tells the base whether this wrapper takes over javaReference or only borrows
        /// it.
        /// </summary>
        protected GALVONIXAccountAuthenticatorActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Method ID of the Java no-argument constructor. It is looked up the first time the exact
        /// type is constructed and shared by later constructions; subclass construction never
        /// touches it.
        /// </summary>
        static IntPtr id_ctor;
        /// <summary>
        /// The base receives IntPtr.Zero, so no Java object exists yet when the body runs; the body
        /// creates one and binds it through SetHandle.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
        public GALVONIXAccountAuthenticatorActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero Handle here means a Java object is already bound to this instance, so the
            // body stops rather than create a second one.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // For a managed subclass, the Java object must be an instance of that subclass's
                // own Java type, so creation goes by GetType() and the "()V" signature instead of
                // this class's constructor ID. For example, with class MyAuth :
                // GALVONIXAccountAuthenticatorActivity, GetType() is MyAuth, the test is true and
                // this branch runs.
                if (GetType () != typeof (GALVONIXAccountAuthenticatorActivity)) {
                    SetHandle (
                            global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // StartCreateInstance returns a Java object whose constructor has not run yet.
                // SetHandle binds it with TransferLocalRef, so this wrapper owns that reference.
                // Only then does FinishCreateInstance run the constructor, so a call from the Java
                // constructor into managed code can already find this instance.
                SetHandle (
                        global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static Delegate cb_getGALVONIX;
#pragma warning disable 0169
        /// <summary>
        /// The RegisterAttribute on the GALVONIX getter names this method, and the runtime finds it
        /// through that name, so it is never called directly here. The delegate is kept in a static
        /// field so it stays alive while Java holds a pointer to it.
        /// </summary>
        static Delegate GetGetGALVONIXHandler ()
        {
            if (cb_getGALVONIX == null)
                cb_getGALVONIX = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGALVONIX);
            return cb_getGALVONIX;
        }

        /// <summary>
        /// Entry point when Java calls getGALVONIX on a managed subclass. The caller owns
        /// native__this, hence DoNotTransfer. The result goes back to Java as a new local
        /// reference.
        /// </summary>
        static IntPtr n_GetGALVONIX (IntPtr jnienv, IntPtr native__this)
        {
            // GALVONIX is virtual, so reading it on the wrapper found for native__this runs a
            // managed override when one exists and the Java-side getter otherwise.
            global::Com.Solnero.Sdk.Activities.GALVONIXAccountAuthenticatorActivity __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Activities.GALVONIXAccountAuthenticatorActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GALVONIX);
        }
#pragma warning restore 0169

        /// <summary>
        /// Only the exact-type branch uses this cached ID; the subclass branch calls GetMethodID
        /// again on every read.
        /// </summary>
        static IntPtr id_getGALVONIX;
        /// <summary>
        /// Both branches wrap the returned Java reference with TransferLocalRef, so the wrapper
        /// takes over that local reference and the getter has nothing left to delete.
        /// </summary>
        public virtual unsafe global::Com.Solnero.Sdk.GALVONIX GALVONIX {
            [global::Android.Runtime.RegisterAttribute ("getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;", "GetGetGALVONIXHandler")]
            get {
                if (id_getGALVONIX == IntPtr.Zero)
                    id_getGALVONIX = JNIEnv.GetMethodID (class_ref, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;");
                // When this object is exactly the bound type, a normal virtual call is enough. For
                // a subclass, the non-virtual call on ThresholdClass runs the Java implementation,
                // so an override that reads base.GALVONIX does not loop back into itself through
                // Java.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallObjectMethod (Handle, id_getGALVONIX), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;")), JniHandleOwnership.TransferLocalRef);
            }
        }

    }


    /// <summary>
    /// Same binding pattern as GALVONIXAccountAuthenticatorActivity, over a plain Activity base. The
    /// Java class must already exist, since no wrapper is generated.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/solnero/sdk/activities/GALVONIXActivity", DoNotGenerateAcw=true)]
    public class GALVONIXActivity : global::Android.App.Activity
    {

        /// <summary>
        /// This cache is separate from the field of the same name in
        /// GALVONIXAccountAuthenticatorActivity; FindClass fills it on the first class_ref read.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/activities/GALVONIXActivity", ref java_class_handle); }
        }

        /// <summary>
        /// The binding runtime reads ThresholdClass and ThresholdType to identify this wrapper. The
        /// GALVONIX getter compares ThresholdType with GetType() to pick a virtual or a non-virtual
        /// call.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (GALVONIXActivity); }
        }

        /// <summary>
        /// The runtime calls this to wrap an existing Java object, and transfer decides who owns
        /// javaReference.
        /// </summary>
        protected GALVONIXActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
        public GALVONIXActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If a Java object is already bound to this instance, the constructor ends here.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // A managed subclass gets a Java object of its own Java type, created from
                // GetType() and the "()V" signature. The return skips the exact-type path and
                // id_ctor.
                if (GetType () != typeof (GALVONIXActivity)) {
                    SetHandle (
                            global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // The steps run in a fixed order: allocate, bind through SetHandle, then run the
                // Java constructor. Because of that order, a call from Java back into managed code
                // during construction finds this instance.
                SetHandle (
                        global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static Delegate cb_getGALVONIX;
#pragma warning disable 0169
        /// <summary>
        /// Returns the delegate the runtime binds to Java's getGALVONIX. It is built on the first
        /// request and reused from cb_getGALVONIX after that.
        /// </summary>
        static Delegate GetGetGALVONIXHandler ()
        {
            if (cb_getGALVONIX == null)
                cb_getGALVONIX = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGALVONIX);
            return cb_getGALVONIX;
        }

        /// <summary>
        /// Runs when Java calls getGALVONIX. It looks up the managed object without taking over
        /// native__this, reads the virtual property and returns the result as a new local
        /// reference.
        /// </summary>
        static IntPtr n_GetGALVONIX (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Solnero.Sdk.Activities.GALVONIXActivity __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Activities.GALVONIXActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GALVONIX);
        }
#pragma warning restore 0169

        /// <summary>
        /// Filled on the first GALVONIX read of the exact type and reused by later reads of that
        /// type.
        /// </summary>
        static IntPtr id_getGALVONIX;
        public virtual unsafe global::Com.Solnero.Sdk.GALVONIX GALVONIX {
            [global::Android.Runtime.RegisterAttribute ("getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;", "GetGetGALVONIXHandler")]
            get {
                if (id_getGALVONIX == IntPtr.Zero)
                    id_getGALVONIX = JNIEnv.GetMethodID (class_ref, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;");
                // The non-virtual branch for subclasses keeps a base.GALVONIX call from recursing
                // through Java.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallObjectMethod (Handle, id_getGALVONIX), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;")), JniHandleOwnership.TransferLocalRef);
            }
        }

    }


    /// <summary>
    /// Same binding pattern, over an ExpandableListActivity base, exposing getGALVONIX as GALVONIX.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/solnero/sdk/activities/GALVONIXExpandableListActivity", DoNotGenerateAcw=true)]
    public class GALVONIXExpandableListActivity : global::Android.App.ExpandableListActivity
    {

        internal static IntPtr java_class_handle;
        /// <summary>
        /// Looks up this class's Java class on the first read and caches it; ThresholdClass,
        /// id_ctor and id_getGALVONIX all come from it.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/activities/GALVONIXExpandableListActivity", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (GALVONIXExpandableListActivity); }
        }

        /// <summary>
        /// Activation constructor: it binds javaReference instead of creating a Java object.
        /// </summary>
        protected GALVONIXExpandableListActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
        public GALVONIXExpandableListActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                // Trace: for new GALVONIXExpandableListActivity(), GetType() equals the bound
                // type, so this test is false and the code below uses the cached id_ctor. Only a
                // subclass takes this branch.
                if (GetType () != typeof (GALVONIXExpandableListActivity)) {
                    SetHandle (
                            global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                // Resolved once, then reused by every later exact-type construction.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                SetHandle (
                        global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static Delegate cb_getGALVONIX;
#pragma warning disable 0169
        /// <summary>
        /// Builds the JNI-callable wrapper around n_GetGALVONIX on first use. The static field
        /// keeps the delegate from being collected.
        /// </summary>
        static Delegate GetGetGALVONIXHandler ()
        {
            if (cb_getGALVONIX == null)
                cb_getGALVONIX = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGALVONIX);
            return cb_getGALVONIX;
        }

        static IntPtr n_GetGALVONIX (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer is used because native__this belongs to the Java caller, so the
            // wrapper must not delete it.
            global::Com.Solnero.Sdk.Activities.GALVONIXExpandableListActivity __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Activities.GALVONIXExpandableListActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GALVONIX);
        }
#pragma warning restore 0169

        static IntPtr id_getGALVONIX;
        /// <summary>
        /// For the exact type the getter makes a normal virtual call. For a subclass it makes a
        /// non-virtual call against ThresholdClass, so the call reaches the Java implementation and
        /// not the subclass override.
        /// </summary>
        public virtual unsafe global::Com.Solnero.Sdk.GALVONIX GALVONIX {
            [global::Android.Runtime.RegisterAttribute ("getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;", "GetGetGALVONIXHandler")]
            get {
                if (id_getGALVONIX == IntPtr.Zero)
                    id_getGALVONIX = JNIEnv.GetMethodID (class_ref, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;");
                // The non-virtual branch for subclasses keeps a base.GALVONIX call from recursing
                // through Java.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallObjectMethod (Handle, id_getGALVONIX), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;")), JniHandleOwnership.TransferLocalRef);
            }
        }

    }


    /// <summary>
    /// Same binding pattern, over a ListActivity base, exposing getGALVONIX as GALVONIX.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/solnero/sdk/activities/GALVONIXListActivity", DoNotGenerateAcw=true)]
    public class GALVONIXListActivity : global::Android.App.ListActivity
    {

        internal static IntPtr java_class_handle;
        /// <summary>
        /// Same lazy class lookup, here keyed to the GALVONIXListActivity Java class name.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/activities/GALVONIXListActivity", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (GALVONIXListActivity); }
        }

        /// <summary>
        /// Lets the runtime wrap an existing Java GALVONIXListActivity object without building a
        /// new one.
        /// </summary>
        protected GALVONIXListActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
        public GALVONIXListActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                // On the subclass path the Java type comes from GetType(), so the Java object
                // matches the managed subclass and Java calls on it reach that subclass's
                // overrides.
                if (GetType () != typeof (GALVONIXListActivity)) {
                    SetHandle (
                            global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // SetHandle comes before FinishCreateInstance, so the instance is bound before the
                // Java constructor runs.
                SetHandle (
                        global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static Delegate cb_getGALVONIX;
#pragma warning disable 0169
        /// <summary>
        /// The runtime finds this handler by the name given in the getter's RegisterAttribute. It
        /// creates the delegate only while cb_getGALVONIX is null.
        /// </summary>
        static Delegate GetGetGALVONIXHandler ()
        {
            if (cb_getGALVONIX == null)
                cb_getGALVONIX = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGALVONIX);
            return cb_getGALVONIX;
        }

        static IntPtr n_GetGALVONIX (IntPtr jnienv, IntPtr native__this)
        {
            // Turns the Java receiver into its managed wrapper, then turns the property's value
            // into a Java local reference for the return.
            global::Com.Solnero.Sdk.Activities.GALVONIXListActivity __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Activities.GALVONIXListActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GALVONIX);
        }
#pragma warning restore 0169

        /// <summary>
        /// Stays zero until the first exact-type GALVONIX read.
        /// </summary>
        static IntPtr id_getGALVONIX;
        public virtual unsafe global::Com.Solnero.Sdk.GALVONIX GALVONIX {
            [global::Android.Runtime.RegisterAttribute ("getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;", "GetGetGALVONIXHandler")]
            get {
                if (id_getGALVONIX == IntPtr.Zero)
                    id_getGALVONIX = JNIEnv.GetMethodID (class_ref, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;");
                // The non-virtual branch for subclasses keeps a base.GALVONIX call from recursing
                // through Java.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallObjectMethod (Handle, id_getGALVONIX), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;")), JniHandleOwnership.TransferLocalRef);
            }
        }

    }


    /// <summary>
    /// Same binding pattern, over a NativeActivity base, exposing getGALVONIX as GALVONIX.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/solnero/sdk/activities/GALVONIXNativeActivity", DoNotGenerateAcw=true)]
    public class GALVONIXNativeActivity : global::Android.App.NativeActivity
    {

        internal static IntPtr java_class_handle;
        /// <summary>
        /// Each class has its own handle and class_ref, so the NativeActivity binding never reuses
        /// another class's lookup.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/activities/GALVONIXNativeActivity", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (GALVONIXNativeActivity); }
        }

        /// <summary>
        /// Activation path for a Java GALVONIXNativeActivity that already exists; no Java
        /// constructor runs here.
        /// </summary>
        protected GALVONIXNativeActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
        public GALVONIXNativeActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                // With a managed subclass of GALVONIXNativeActivity, GetType() differs from the
                // bound type, so the object is created by type and the code below is skipped.
                if (GetType () != typeof (GALVONIXNativeActivity)) {
                    SetHandle (
                            global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // Creation starts without running the constructor, the handle is bound with
                // ownership of the local reference, and then the Java constructor runs.
                SetHandle (
                        global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static Delegate cb_getGALVONIX;
#pragma warning disable 0169
        /// <summary>
        /// Called by the runtime and not by this code. It caches one delegate for all instances.
        /// </summary>
        static Delegate GetGetGALVONIXHandler ()
        {
            if (cb_getGALVONIX == null)
                cb_getGALVONIX = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGALVONIX);
            return cb_getGALVONIX;
        }

        static IntPtr n_GetGALVONIX (IntPtr jnienv, IntPtr native__this)
        {
            // Looks up the wrapper for the Java caller's object, which stays owned by the caller,
            // and reads its virtual GALVONIX.
            global::Com.Solnero.Sdk.Activities.GALVONIXNativeActivity __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Activities.GALVONIXNativeActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GALVONIX);
        }
#pragma warning restore 0169

        static IntPtr id_getGALVONIX;
        /// <summary>
        /// The exact type uses a virtual call with the cached ID. A subclass uses a non-virtual
        /// call, so base.GALVONIX in an override does not loop back through Java.
        /// </summary>
        public virtual unsafe global::Com.Solnero.Sdk.GALVONIX GALVONIX {
            [global::Android.Runtime.RegisterAttribute ("getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;", "GetGetGALVONIXHandler")]
            get {
                if (id_getGALVONIX == IntPtr.Zero)
                    id_getGALVONIX = JNIEnv.GetMethodID (class_ref, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;");
                // The non-virtual branch for subclasses keeps a base.GALVONIX call from recursing
                // through Java.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallObjectMethod (Handle, id_getGALVONIX), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;")), JniHandleOwnership.TransferLocalRef);
            }
        }

    }


    /// <summary>
    /// Same binding pattern, over a PreferenceActivity base, exposing getGALVONIX as GALVONIX.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/solnero/sdk/activities/GALVONIXPreferenceActivity", DoNotGenerateAcw=true)]
    public class GALVONIXPreferenceActivity : global::Android.Preferences.PreferenceActivity
    {

        internal static IntPtr java_class_handle;
        /// <summary>
        /// First read looks up the GALVONIXPreferenceActivity Java class; later reads return the
        /// cached value.
        /// </summary>
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/activities/GALVONIXPreferenceActivity", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (GALVONIXPreferenceActivity); }
        }

        /// <summary>
        /// Wraps a Java object the runtime already holds; transfer decides whether this wrapper
        /// takes over the reference.
        /// </summary>
        protected GALVONIXPreferenceActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
        public GALVONIXPreferenceActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                // Example: for class MyPrefs : GALVONIXPreferenceActivity, GetType() is MyPrefs,
                // so this branch creates a MyPrefs Java object and returns.
                if (GetType () != typeof (GALVONIXPreferenceActivity)) {
                    SetHandle (
                            global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                // Looked up once for the exact type and kept in a static field for later
                // constructions.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                SetHandle (
                        global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static Delegate cb_getGALVONIX;
#pragma warning disable 0169
        /// <summary>
        /// Lazily creates the delegate for n_GetGALVONIX and keeps it in cb_getGALVONIX.
        /// </summary>
        static Delegate GetGetGALVONIXHandler ()
        {
            if (cb_getGALVONIX == null)
                cb_getGALVONIX = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGALVONIX);
            return cb_getGALVONIX;
        }

        static IntPtr n_GetGALVONIX (IntPtr jnienv, IntPtr native__this)
        {
            // The receiver is wrapped with DoNotTransfer because its reference stays the caller's;
            // the returned value is a new local reference owned by Java.
            global::Com.Solnero.Sdk.Activities.GALVONIXPreferenceActivity __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Activities.GALVONIXPreferenceActivity> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GALVONIX);
        }
#pragma warning restore 0169

        static IntPtr id_getGALVONIX;
        /// <summary>
        /// Exact type: a virtual call with the cached ID. Subclass: a non-virtual call on
        /// ThresholdClass with a fresh ID lookup each time.
        /// </summary>
        public virtual unsafe global::Com.Solnero.Sdk.GALVONIX GALVONIX {
            [global::Android.Runtime.RegisterAttribute ("getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;", "GetGetGALVONIXHandler")]
            get {
                if (id_getGALVONIX == IntPtr.Zero)
                    id_getGALVONIX = JNIEnv.GetMethodID (class_ref, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;");
                // The non-virtual branch for subclasses keeps a base.GALVONIX call from recursing
                // through Java.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallObjectMethod (Handle, id_getGALVONIX), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGALVONIX", "()Lcom/solnero/sdk/GALVONIX;")), JniHandleOwnership.TransferLocalRef);
            }
        }

    }
}
