/*
 * Wraps a Java object of the abstract class AccIdsContentProvider so managed code can call its two
 * string-returning methods through JNI. Each override looks up the Java method ID once and caches
 * it in a static field. It then packs the Context argument into a one-element JValue array on the
 * stack, invokes the method on the wrapped handle, and converts the returned local reference into
 * a managed string.
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk
{
	[Android.Runtime.Register("com/solnero/sdk/AccIdsContentProvider", DoNotGenerateAcw=true)]
	internal class AccIdsContentProviderInvoker : AccIdsContentProvider
	{
		/// <summary>
		/// Both method IDs start as IntPtr.Zero, are filled on the first call, and are shared by
		/// every instance.
		/// </summary>
		static IntPtr id_getPartnerId_Landroid_content_Context_;
		static IntPtr id_getPrivateKey_Landroid_content_Context_;

		/// <summary>Construct a new AccIdsContentProvider invoker wrapper for <paramref name="handle" /> using <paramref name="transfer" />.</summary>
		///         <param name="transfer">The handle transfer type.</param>
		///         <param name="handle">A IntPtr value containing the JNI Handle to wrap.</param>
		public AccIdsContentProviderInvoker (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}


		protected override Type ThresholdType {
			get { return typeof (AccIdsContentProviderInvoker); }
		}

		[Android.Runtime.Register("getPartnerId", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetPartnerId_Landroid_content_Context_Handler")]
		protected override unsafe string GetPartnerId (Android.Content.Context p0)
		{
			if (id_getPartnerId_Landroid_content_Context_ == IntPtr.Zero)
				id_getPartnerId_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "getPartnerId", "(Landroid/content/Context;)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// TransferLocalRef lets GetString release the JNI local reference after copying the
			// string, so repeated calls do not accumulate local references.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getPartnerId_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
		}

		[Android.Runtime.Register("getPrivateKey", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetPrivateKey_Landroid_content_Context_Handler")]
		protected override unsafe string GetPrivateKey (Android.Content.Context p0)
		{
			if (id_getPrivateKey_Landroid_content_Context_ == IntPtr.Zero)
				id_getPrivateKey_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "getPrivateKey", "(Landroid/content/Context;)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getPrivateKey_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
		}
	}
}
