/*
 * Binds a Java broadcast receiver class to managed code through JNI. A lazily resolved class
 * handle is used both to build instances and to call onReceive, and method IDs are looked up once
 * and kept in static fields. A call from Java arrives at a static native callback. That callback
 * wraps the raw handles as managed objects and calls the virtual OnReceive, so a managed
 * subclass's override runs. A call to OnReceive from managed code goes the other way, to the Java
 * implementation.
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk {


	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnero.sdk']/class[@name='AccLocalNotificationReceiver']"
	[global::Android.Runtime.Register ("com/solnero/sdk/AccLocalNotificationReceiver", DoNotGenerateAcw=true)]
	public class AccLocalNotificationReceiver : global::Android.Content.BroadcastReceiver {
		/// <summary>
		/// Cached class reference: FindClass fills it through the ref argument on first use, and
		/// later reads reuse it.
		/// </summary>
		internal    new        static IntPtr java_class_handle;
		internal    new        static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/solnero/sdk/AccLocalNotificationReceiver", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, this lets OnReceive tell whether the runtime object is
		/// exactly this class or a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AccLocalNotificationReceiver); }
		}

		/// <summary>
		/// Wraps a Java object handle that already exists instead of creating a new one; transfer
		/// says how ownership of that handle is taken.
		/// </summary>
		protected AccLocalNotificationReceiver (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnero.sdk']/class[@name='AccLocalNotificationReceiver']/constructor[@name='AccLocalNotificationReceiver' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public AccLocalNotificationReceiver () : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";

			// A handle that is already set means the Java object exists, so no second instance is
			// made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the Java instance is created from the subclass's own type,
			// so its Java peer is used rather than this base class.
			if (((object) this).GetType () != typeof (AccLocalNotificationReceiver)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), __id),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, __id);
				return;
			}

			// The no-argument constructor ID is resolved once and then reused for every later
			// construction.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", __id);
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor);
		}


		/// <summary>
		/// Holds the delegate built once from n_OnReceive; the handler named in the Register
		/// attribute on OnReceive returns it.
		/// </summary>
		static Delegate cb_onReceive_Landroid_content_Context_Landroid_content_Intent_;
#pragma warning disable 0169
		static Delegate GetOnReceive_Landroid_content_Context_Landroid_content_Intent_Handler ()
		{
			if (cb_onReceive_Landroid_content_Context_Landroid_content_Intent_ == null)
				cb_onReceive_Landroid_content_Context_Landroid_content_Intent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnReceive_Landroid_content_Context_Landroid_content_Intent_);
			return cb_onReceive_Landroid_content_Context_Landroid_content_Intent_;
		}

		/// <summary>
		/// Entry point for calls from Java, with the receiver, context and intent handles. Each
		/// handle is wrapped without taking ownership, and the call goes to the virtual OnReceive,
		/// so a subclass override receives the event.
		/// </summary>
		static void n_OnReceive_Landroid_content_Context_Landroid_content_Intent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Solnero.Sdk.AccLocalNotificationReceiver __this = global::Java.Lang.Object.GetObject<global::Com.Solnero.Sdk.AccLocalNotificationReceiver> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Intent p1 = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnReceive (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_onReceive_Landroid_content_Context_Landroid_content_Intent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk']/class[@name='AccLocalNotificationReceiver']/method[@name='onReceive' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.content.Intent']]"
		[global::Android.Runtime.Register ("onReceive", "(Landroid/content/Context;Landroid/content/Intent;)V", "GetOnReceive_Landroid_content_Context_Landroid_content_Intent_Handler")]
		public override unsafe void OnReceive (global::Android.Content.Context p0, global::Android.Content.Intent p1)
		{
			if (id_onReceive_Landroid_content_Context_Landroid_content_Intent_ == IntPtr.Zero)
				id_onReceive_Landroid_content_Context_Landroid_content_Intent_ = JNIEnv.GetMethodID (class_ref, "onReceive", "(Landroid/content/Context;Landroid/content/Intent;)V");
			// Two argument slots on the stack, filled in the order of the Java signature: context
			// first, intent second.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// When the object is exactly this type, a normal virtual call is made. Otherwise the
			// call is made non-virtually on this Java class, so it reaches this class's
			// implementation rather than a subclass override that would route back into managed
			// code.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onReceive_Landroid_content_Context_Landroid_content_Intent_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onReceive", "(Landroid/content/Context;Landroid/content/Intent;)V"), __args);
		}

	}
}
