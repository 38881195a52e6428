/*
 * Exposes the Java build-configuration class to managed code. It holds a lazily found class
 * handle, a constructor that wraps an existing Java object, a constructor that creates a new one,
 * and the build values as C# constants. Reading those constants needs no JNI call, because they
 * are compile-time values fixed in this class. They are not read from the Java fields at run time,
 * so they match the Java library only while both are updated together.
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk {


	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("com/solnero/sdk/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {
		/// <summary>
		/// Starts empty and is set by the first FindClass call, which receives it by ref; later
		/// reads reuse the cached value.
		/// </summary>
		internal    new        static IntPtr java_class_handle;
		internal    new        static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/solnero/sdk/BuildConfig", ref java_class_handle);
			}
		}

		/// <summary>
		/// The class is sealed, so the runtime type always equals ThresholdType, and this class
		/// handle is the one the base object reports.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BuildConfig); }
		}

		/// <summary>
		/// Internal constructor that wraps a Java object handle that already exists; transfer sets
		/// how that handle is owned.
		/// </summary>
		internal BuildConfig (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public BuildConfig () : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// JNI signature of the no-argument constructor, used both to create the instance and
			// to look up its method ID.
			const string __id = "()V";

			// Returns at once when a handle is already present, so no second Java object is made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			if (((object) this).GetType () != typeof (BuildConfig)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), __id),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, __id);
				return;
			}

			// The method ID is looked up on the first construction and cached in the static field
			// for later ones.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", __id);
			// The instance is started here, and this object takes ownership of the new local
			// reference. FinishCreateInstance below completes it with the same class and
			// constructor ID, so the two calls must stay in this order.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor);
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[Register ("APPLICATION_ID")]
		public const string ApplicationId = (string) "com.solnero.sdk";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[Register ("BUILD_TYPE")]
		public const string BuildType = (string) "release";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[Register ("DEBUG")]
		public const bool Debug = (bool) false;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='ENV']"
		[Register ("ENV")]
		public const string Env = (string) "production";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[Register ("FLAVOR")]
		public const string Flavor = (string) "prod";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='GIT_COMMIT_NUMBER']"
		[Register ("GIT_COMMIT_NUMBER")]
		public const string GitCommitNumber = (string) "66b42398";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[Register ("VERSION_CODE")]
		public const int VersionCode = (int) 3840;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[Register ("VERSION_NAME")]
		public const string VersionName = (string) "3.8.4";
	}
}
