/*
 * Exposes a Java class to .NET through JNI: a property that reads and writes its Java array field
 * of messages, a constructor, four counting methods and a message lookup that reports through a
 * callback. Each member resolves a static JNI field or method ID on first use, against the class
 * reference from class_ref, and shares it across all instances. It then converts managed arguments
 * to JNI values, makes the call and frees any local references it created. Calls from .NET go out
 * through the public virtual methods. Calls from Java come in through the n_ static methods, which
 * the Register attributes reach via the Get...Handler delegates, and which forward to the managed
 * virtual method so that overrides answer Java.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace Com.Solnero.Sdk {
    // Metadata.xml XPath reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']"
    [global::Android.Runtime.Register ("com/solnero/sdk/Inbox", DoNotGenerateAcw=true)]
    public class Inbox : global::Java.Lang.Object {
        // Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']/field[@name='a']"
        [Register ("a")]
        protected global::System.Collections.Generic.IList<global::Com.Solnero.Sdk.Message> A {
            // The signature "[Lcom/solnero/sdk/Message;" names a Java array of Message, and the
            // getter and setter share one cached field ID.
            get {
                if (id_a_jfieldId == IntPtr.Zero)
                    id_a_jfieldId = JNIEnv.GetFieldID (class_ref, "a", "[Lcom/solnero/sdk/Message;");
                // GetObjectField returns a new local reference, and TransferLocalRef hands it to
                // FromJniHandle to release, so the getter leaks no reference; each read reflects
                // the array as it is at that moment.
                return global::Android.Runtime.JavaArray<global::Com.Solnero.Sdk.Message>.FromJniHandle (JNIEnv.GetObjectField (Handle, id_a_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set {
                if (id_a_jfieldId == IntPtr.Zero)
                    id_a_jfieldId = JNIEnv.GetFieldID (class_ref, "a", "[Lcom/solnero/sdk/Message;");
                // ToLocalJniHandle builds a local reference to a Java array holding value's
                // elements, and the finally deletes it after SetField even if SetField throws; the
                // field itself keeps its own reference to the array.
                IntPtr native_value = global::Android.Runtime.JavaArray<global::Com.Solnero.Sdk.Message>.ToLocalJniHandle (value);
                try {
                    JNIEnv.SetField (Handle, id_a_jfieldId, native_value);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }
        
        /// <summary>
        /// Filled by FindClass the first time class_ref is read; later reads reuse it instead of
        /// searching for the class again.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/solnero/sdk/Inbox", ref java_class_handle);
            }
        }
        
        /// <summary>
        /// The methods compare the runtime type with ThresholdType to choose virtual or nonvirtual
        /// dispatch against this class.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (Inbox); }
        }

        /// <summary>
        /// Wraps an existing Java object handle; transfer says whether this wrapper takes over the
        /// passed reference.
        /// </summary>
        protected Inbox (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
        
        static IntPtr id_a_jfieldId;
        static IntPtr id_ctor_Landroid_content_Context_arrayLcom_solnero_sdk_Message_;
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']/constructor[@name='Inbox' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.solnero.sdk.Message[]']]"
        [Register (".ctor", "(Landroid/content/Context;[Lcom/solnero/sdk/Message;)V", "")]
        protected unsafe Inbox (global::Android.Content.Context p0, global::Com.Solnero.Sdk.Message[] p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero Handle means a Java object is already bound to this instance, so returning
            // here avoids creating a second one.
            if (Handle != IntPtr.Zero)
                return;
            

            // p1 is copied into a new Java array whose local reference is passed as the second
            // constructor argument.
            IntPtr native_p1 = JNIEnv.NewArray (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                // For a managed subclass, the Java object is created from GetType() so that the
                // Java-side type matches the subclass and its overrides can be reached from Java;
                // the handle is bound before FinishCreateInstance runs the constructor with the
                // same arguments.
                if (GetType () != typeof (Inbox)) {
                    SetHandle (
                        global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;[Lcom/solnero/sdk/Message;)V", __args),
                        JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;[Lcom/solnero/sdk/Message;)V", __args);
                    return;
                }

                // The exact Inbox type uses the cached <init> method ID instead.
                if (id_ctor_Landroid_content_Context_arrayLcom_solnero_sdk_Message_ == IntPtr.Zero)
                    id_ctor_Landroid_content_Context_arrayLcom_solnero_sdk_Message_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;[Lcom/solnero/sdk/Message;)V");
                SetHandle (
                    global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_arrayLcom_solnero_sdk_Message_, __args),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_arrayLcom_solnero_sdk_Message_, __args);
            } finally {
                // After the constructor, the Java array is copied back into p1, so element changes
                // made on the Java side appear in the caller's array; the copy-back and deletion
                // are skipped when p1 is null.
                if (p1 != null) {
                    JNIEnv.CopyArray (native_p1, p1);
                    JNIEnv.DeleteLocalRef (native_p1);
                }
            }
        }
        static Delegate cb_countMessages;
#pragma warning disable 0169
        /// <summary>
        /// Creates the delegate once and reuses it; this method's name is the third argument of
        /// Register on CountMessages, which binds Java's countMessages to n_CountMessages.
        /// </summary>
        static Delegate GetCountMessagesHandler ()
        {
            if (cb_countMessages == null)
                cb_countMessages = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_CountMessages);
            return cb_countMessages;
        }

        static int n_CountMessages (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because the caller still owns native__this; the managed instance bound
            // to it is found and its virtual method is called, so a subclass override answers
            // Java.
            global::Com.Solnero.Sdk.Inbox __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Inbox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.CountMessages ();
        }
#pragma warning restore 0169

        static IntPtr id_countMessages;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']/method[@name='countMessages' and count(parameter)=0]"
        [Register ("countMessages", "()I", "GetCountMessagesHandler")]
        public virtual unsafe int CountMessages ()
        {
            if (id_countMessages == IntPtr.Zero)
                id_countMessages = JNIEnv.GetMethodID (class_ref, "countMessages", "()I");
            try {
                // For the exact Inbox type, an ordinary virtual call uses the cached ID. For a
                // subclass, the call goes nonvirtually to Inbox's Java implementation; otherwise a
                // subclass calling base.CountMessages() would be sent through Java back to
                // n_CountMessages and its own override again, recursing. The method ID in that
                // branch is looked up on every call, not cached.
                if (((object) this).GetType () == ThresholdType)
                    return JNIEnv.CallIntMethod  (Handle, id_countMessages);
                else
                    return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "countMessages", "()I"));
            } finally {
            }
        }

        static Delegate cb_countMessagesOfCategory_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Same lazy one-time delegate creation as for countMessages, here for a call that takes
        /// one string argument.
        /// </summary>
        static Delegate GetCountMessagesOfCategory_Ljava_lang_String_Handler ()
        {
            if (cb_countMessagesOfCategory_Ljava_lang_String_ == null)
                cb_countMessagesOfCategory_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_CountMessagesOfCategory_Ljava_lang_String_);
            return cb_countMessagesOfCategory_Ljava_lang_String_;
        }

        static int n_CountMessagesOfCategory_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Solnero.Sdk.Inbox __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Inbox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The Java string is converted to a managed string without taking over its reference,
            // which stays with the Java caller.
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            int __ret = __this.CountMessagesOfCategory (p0);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_countMessagesOfCategory_Ljava_lang_String_;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']/method[@name='countMessagesOfCategory' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("countMessagesOfCategory", "(Ljava/lang/String;)I", "GetCountMessagesOfCategory_Ljava_lang_String_Handler")]
        public virtual unsafe int CountMessagesOfCategory (string p0)
        {
            if (id_countMessagesOfCategory_Ljava_lang_String_ == IntPtr.Zero)
                id_countMessagesOfCategory_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "countMessagesOfCategory", "(Ljava/lang/String;)I");
            // NewString makes a local reference that the finally deletes after the call, whether
            // it returns or throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                int __ret;
                // Same virtual or nonvirtual choice as CountMessages, with the string passed in
                // __args.
                if (((object) this).GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_countMessagesOfCategory_Ljava_lang_String_, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "countMessagesOfCategory", "(Ljava/lang/String;)I"), __args);
                return __ret;
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static Delegate cb_countReadMessages;
#pragma warning disable 0169
        /// <summary>
        /// One-time delegate for Java calls to countReadMessages, named by the Register attribute
        /// below.
        /// </summary>
        static Delegate GetCountReadMessagesHandler ()
        {
            if (cb_countReadMessages == null)
                cb_countReadMessages = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_CountReadMessages);
            return cb_countReadMessages;
        }

        static int n_CountReadMessages (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Solnero.Sdk.Inbox __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Inbox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.CountReadMessages ();
        }
#pragma warning restore 0169

        static IntPtr id_countReadMessages;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']/method[@name='countReadMessages' and count(parameter)=0]"
        [Register ("countReadMessages", "()I", "GetCountReadMessagesHandler")]
        public virtual unsafe int CountReadMessages ()
        {
            if (id_countReadMessages == IntPtr.Zero)
                id_countReadMessages = JNIEnv.GetMethodID (class_ref, "countReadMessages", "()I");
            try {
                // Dispatch follows the same exact-type test as CountMessages to avoid recursion
                // through overrides.
                if (((object) this).GetType () == ThresholdType)
                    return JNIEnv.CallIntMethod  (Handle, id_countReadMessages);
                else
                    return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "countReadMessages", "()I"));
            } finally {
            }
        }

        static Delegate cb_countUnReadMessages;
#pragma warning disable 0169
        /// <summary>
        /// One-time delegate for Java calls to countUnReadMessages, named by the Register attribute
        /// below.
        /// </summary>
        static Delegate GetCountUnReadMessagesHandler ()
        {
            if (cb_countUnReadMessages == null)
                cb_countUnReadMessages = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_CountUnReadMessages);
            return cb_countUnReadMessages;
        }

        static int n_CountUnReadMessages (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Solnero.Sdk.Inbox __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Inbox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.CountUnReadMessages ();
        }
#pragma warning restore 0169

        static IntPtr id_countUnReadMessages;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']/method[@name='countUnReadMessages' and count(parameter)=0]"
        [Register ("countUnReadMessages", "()I", "GetCountUnReadMessagesHandler")]
        public virtual unsafe int CountUnReadMessages ()
        {
            if (id_countUnReadMessages == IntPtr.Zero)
                id_countUnReadMessages = JNIEnv.GetMethodID (class_ref, "countUnReadMessages", "()I");
            try {
                // Same exact-type dispatch rule as the other count methods.
                if (((object) this).GetType () == ThresholdType)
                    return JNIEnv.CallIntMethod  (Handle, id_countUnReadMessages);
                else
                    return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "countUnReadMessages", "()I"));
            } finally {
            }
        }

        static Delegate cb_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_;
#pragma warning disable 0169
        /// <summary>
        /// The delegate type is an Action because getMessage returns void; it carries an int and a
        /// callback handle after the environment and instance.
        /// </summary>
        static Delegate GetGetMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_Handler ()
        {
            if (cb_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_ == null)
                cb_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_GetMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_);
            return cb_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_;
        }

        static void n_GetMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            global::Com.Solnero.Sdk.Inbox __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.Inbox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The callback handle is wrapped as IMessageCallback without taking ownership, and p0
            // arrives as a plain int.
            global::Com.Solnero.Sdk.GALVONIX.IMessageCallback p1 = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.GALVONIX.IMessageCallback> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.GetMessage (p0, p1);
        }
#pragma warning restore 0169

        static IntPtr id_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Inbox']/method[@name='getMessage' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.solnero.sdk.GALVONIX.MessageCallback']]"
        [Register ("getMessage", "(ILcom/solnero/sdk/GALVONIX$MessageCallback;)V", "GetGetMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_Handler")]
        public virtual unsafe void GetMessage (int p0, global::Com.Solnero.Sdk.GALVONIX.IMessageCallback p1)
        {
            if (id_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_ == IntPtr.Zero)
                id_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_ = JNIEnv.GetMethodID (class_ref, "getMessage", "(ILcom/solnero/sdk/GALVONIX$MessageCallback;)V");
            try {
                // p0 goes in as an int, and JValue(p1) passes the callback's Java handle, so Java
                // receives the same object the caller gave.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (p1);
                // Nothing is returned; any result reaches the caller only through p1, with
                // dispatch as in the count methods.
                if (((object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod  (Handle, id_getMessage_ILcom_solnero_sdk_GALVONIX_MessageCallback_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMessage", "(ILcom/solnero/sdk/GALVONIX$MessageCallback;)V"), __args);
            } finally {
            }
        }

    }
}
