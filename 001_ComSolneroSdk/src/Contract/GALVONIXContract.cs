/*
 * Exposes a Java contract class and its nested table classes to C# through JNI, so managed code
 * can get content URIs, MIME type strings and column names for beacon, geofence and notification
 * tables. Each wrapper class resolves its Java class lazily through class_ref. It then looks up
 * each static method or field ID on first use and caches it in a static IntPtr of that class. The
 * URI methods pass the caller's Context to a Java static method and wrap the returned local
 * reference as a managed Uri. CONTENT_TYPE and CONTENT_ITEM_TYPE are read and written as Java
 * static String fields, while column names are compile-time constants kept twice per table, once
 * in a Columns class and once in the table class's InterfaceConsts, with identical values.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Solnero.Sdk.Contract {
	[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract", DoNotGenerateAcw=true)]
	public partial class GALVONIXContract : global::Java.Lang.Object {

		/// <summary>
		/// Cached JNI reference to the outer Java class. It stays zero until class_ref is first
		/// read and JNIEnv.FindClass fills it. The new modifier hides the Java.Lang.Object member
		/// of the same name, so this type keeps a handle of its own.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Every JNI lookup in the outer class goes through this property, so the class is resolved
		/// on first use and the cached handle is returned afterwards. The name uses the
		/// slash-separated JNI form, and a wrong character here makes every member of the class
		/// fail at lookup.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class this wrapper binds, so the runtime can
		/// tell a call on this exact type apart from a call on a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Paired with ThresholdClass: this is the managed type that counts as the binding itself.
		/// Any other runtime type is treated as a subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (GALVONIXContract); }
		}
		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists. transfer
		/// says whether the wrapper takes over the passed reference, as with TransferLocalRef, or
		/// leaves it with the caller, as with DoNotTransfer.
		/// </summary>
		protected GALVONIXContract (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// JNI ID of the Java no-argument constructor. It is zero until this exact type is first
		/// constructed from managed code, and is reused after that.
		/// </summary>
		static IntPtr id_ctor;

		[Register (".ctor", "()V", "")]
		public unsafe GALVONIXContract () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes IntPtr.Zero, so a non-zero Handle here means a Java object was
			// attached already, for example when Java created the object and the runtime is
			// building its managed wrapper. Returning early stops a second Java object from being
			// made.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass needs an instance of its own Java peer type, not of the bound
			// class. So the object is created from GetType() with the "()V" signature instead of
			// through the cached id_ctor, and that subclass must therefore have a Java peer with a
			// no-argument constructor.
			if (GetType () != typeof (GALVONIXContract)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// StartCreateInstance only allocates the object, and FinishCreateInstance runs the
				// Java constructor on the handle that SetHandle has just stored. The three steps
				// must stay in this order.
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// This path runs only when the runtime type is exactly this class. The constructor ID
			// is looked up on the first call and reused after that.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			// SetHandle with TransferLocalRef gives the wrapper ownership of the local reference
			// from the allocation, so none is left over. The constructor then runs against the
			// same handle that the wrapper now holds.
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Cached ID of the static Java method getAuthority. It is zero until GetAuthority first
		/// runs.
		/// </summary>
		static IntPtr id_getAuthority_Landroid_content_Context_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract']/method[@name='getAuthority' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getAuthority", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetAuthority (global::Android.Content.Context p0)
		{
			// The signature must match the Java method exactly, taking a Context and returning a
			// String. A mismatch makes the lookup fail on the first call, not when the project is
			// built.
			if (id_getAuthority_Landroid_content_Context_ == IntPtr.Zero)
				id_getAuthority_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getAuthority", "(Landroid/content/Context;)Ljava/lang/String;");
			// A one-slot argument block on the stack for the single Context argument. It lives
			// only for this call, which is why the method is marked unsafe.
			JValue* __args = stackalloc JValue [1];
			// The JValue carries the Context's JNI handle, so the Java method receives the same
			// Java object that the managed Context wraps.
			__args [0] = new JValue (p0);
			// __rm is a raw local reference to the returned Java String. It is valid only until
			// the next line releases it.
			var __rm = JNIEnv.CallStaticObjectMethod  (class_ref, id_getAuthority_Landroid_content_Context_, __args);
			// GetString copies the Java String into a .NET string, and TransferLocalRef makes it
			// delete the local reference. __rm must not be used after this line.
			return JNIEnv.GetString (__rm, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// A separate ID cache from getAuthority's, because the two Java methods have different
		/// names and signatures even though both take a Context.
		/// </summary>
		static IntPtr id_getAuthorityUri_Landroid_content_Context_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract']/method[@name='getAuthorityUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getAuthorityUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
		public static unsafe global::Android.Net.Uri GetAuthorityUri (global::Android.Content.Context p0)
		{
			// Same lazy lookup as GetAuthority. This signature ends in Landroid/net/Uri;, so the
			// result is wrapped as a Uri object rather than turned into a string.
			if (id_getAuthorityUri_Landroid_content_Context_ == IntPtr.Zero)
				id_getAuthorityUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getAuthorityUri", "(Landroid/content/Context;)Landroid/net/Uri;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// CallStaticObjectMethod returns a local reference, and GetObject<Uri> with
			// TransferLocalRef hands it to the managed Uri wrapper. The caller receives a Uri and
			// has no JNI reference to free.
			global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAuthorityUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconGeofenceGroups", DoNotGenerateAcw=true)]
		public partial class BeaconGeofenceGroups : global::Java.Lang.Object {

			/// <summary>
			/// Class handle for the nested BeaconGeofenceGroups table class. Static fields belong
			/// to each type, so this handle is not shared with the outer class's field of the same
			/// name.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					// Nested Java classes use $ between the outer and inner names in JNI, so both
					// parts must match the Java class names exactly.
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$BeaconGeofenceGroups", ref java_class_handle);
				}
			}

			/// <summary>
			/// Points the runtime at the nested Java class, just as the outer class's
			/// ThresholdClass points at the outer one.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (BeaconGeofenceGroups); }
			}
			/// <summary>
			/// This is the only constructor declared, and it is protected, so managed code uses the
			/// table class through its static members.
			/// </summary>
			protected BeaconGeofenceGroups (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// One of three URI method caches in this class. Each resolves a different Java method,
			/// so each needs its own field.
			/// </summary>
			static IntPtr id_getBeaconsContentFilterUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.BeaconGeofenceGroups']/method[@name='getBeaconsContentFilterUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getBeaconsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetBeaconsContentFilterUri (global::Android.Content.Context p0)
			{
				// The Java method takes the caller's Context, so the URI is fetched by a JNI call
				// each time instead of being held as a constant on the managed side.
				if (id_getBeaconsContentFilterUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getBeaconsContentFilterUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getBeaconsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Same local-reference handoff as the outer GetAuthorityUri: the Uri wrapper takes
				// ownership and nothing is left for the caller to release.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getBeaconsContentFilterUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// This getContentUri ID is resolved against this class's class_ref. It cannot be
			/// swapped with the fields of the same name in the other nested classes, even though
			/// the Java signatures match.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.BeaconGeofenceGroups']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				// Lazy lookup against BeaconGeofenceGroups' own Java class. On first use it
				// resolves that class before looking up the method.
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// ID cache for the geofence-side filter URI, the counterpart of
			/// getBeaconsContentFilterUri above.
			/// </summary>
			static IntPtr id_getGeofencesContentFilterUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.BeaconGeofenceGroups']/method[@name='getGeofencesContentFilterUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getGeofencesContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetGeofencesContentFilterUri (global::Android.Content.Context p0)
			{
				// Same lookup, argument and wrapping steps as the other URI methods. Only the Java
				// method name differs.
				if (id_getGeofencesContentFilterUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getGeofencesContentFilterUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getGeofencesContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getGeofencesContentFilterUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// The Register attribute ties this constant to the Java SERVER_ID. Its value
				/// "server_id" equals BeaconGeofenceGroupsColumns.ServerId, so queries built from
				/// either class name the same column.
				/// </summary>
				[Register ("SERVER_ID")]
				public const string ServerId = (string) "server_id";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconGeofenceGroupsColumns", DoNotGenerateAcw=true)]
		public abstract partial class BeaconGeofenceGroupsColumns : global::Java.Lang.Object {

			/// <summary>
			/// Column names are const strings, so calling assemblies compile their values in and
			/// read no Java field at run time. Changing one here needs callers to be rebuilt.
			/// </summary>
			[global::Android.Runtime.Register ("SERVER_ID")]
			public const string ServerId = (string) "server_id";

			/// <summary>
			/// An internal constructor on an abstract class means code outside this assembly can
			/// neither create nor derive from it. The class is only a holder for its constants.
			/// </summary>
			internal BeaconGeofenceGroupsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconGeofenceGroupsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'BeaconGeofenceGroupsColumns' type. This type will be removed in a future release.")]
		public abstract partial class BeaconGeofenceGroupsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.BeaconGeofenceGroupsColumns {
			/// <summary>
			/// Registered under the same Java name as BeaconGeofenceGroupsColumns and derived from
			/// it, so it offers the same constants under another name. Its private constructor
			/// leaves it with nothing to construct.
			/// </summary>
			private BeaconGeofenceGroupsColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconGroups", DoNotGenerateAcw=true)]
		public partial class BeaconGroups : global::Java.Lang.Object {

			/// <summary>
			/// Class handle for the BeaconGroups table class, kept separate from the outer class's
			/// handle and the other nested classes' handles.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					// The JNI name of the BeaconGroups Java class, which is nested in the outer
					// contract class.
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$BeaconGroups", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (BeaconGroups); }
			}
			protected BeaconGroups (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for this class's getContentUri. It is resolved against BeaconGroups'
			/// class_ref only.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.BeaconGroups']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				// On the first call this resolves both the Java class, through class_ref, and the
				// method ID. Later calls reuse both.
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// BeaconGroups exposes two URIs. getCustomContentUri resolves to a different Java
			/// method from getContentUri, and which one a query needs is decided on the Java side.
			/// </summary>
			static IntPtr id_getCustomContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.BeaconGroups']/method[@name='getCustomContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getCustomContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetCustomContentUri (global::Android.Content.Context p0)
			{
				// Same signature as getContentUri, so only the method name tells the two lookups
				// apart.
				if (id_getCustomContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getCustomContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned local reference passes into the Uri wrapper, which now owns it.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCustomContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// beacon_id is the same string as in BeaconParams, and group_id is the same as in
				/// GeofenceGroups. These values match the BeaconGroupsColumns constants below.
				/// </summary>
				[Register ("BEACON_ID")]
				public const string BeaconId = (string) "beacon_id";

				[Register ("GROUP_ID")]
				public const string GroupId = (string) "group_id";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconGroupsColumns", DoNotGenerateAcw=true)]
		public abstract partial class BeaconGroupsColumns : global::Java.Lang.Object {

			/// <summary>
			/// BeaconGroupsColumns carries the same two values as BeaconGroups.InterfaceConsts.
			/// Editing one set without the other would make the two disagree.
			/// </summary>
			[global::Android.Runtime.Register ("BEACON_ID")]
			public const string BeaconId = (string) "beacon_id";

			[global::Android.Runtime.Register ("GROUP_ID")]
			public const string GroupId = (string) "group_id";

			/// <summary>
			/// The internal constructor keeps outside assemblies from creating or deriving from
			/// this constant holder.
			/// </summary>
			internal BeaconGroupsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconGroupsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'BeaconGroupsColumns' type. This type will be removed in a future release.")]
		public abstract partial class BeaconGroupsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.BeaconGroupsColumns {
			/// <summary>
			/// A private constructor on an abstract type: this class exists only as another name
			/// for the BeaconGroupsColumns constants.
			/// </summary>
			private BeaconGroupsColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconParams", DoNotGenerateAcw=true)]
		public partial class BeaconParams : global::Java.Lang.Object {

			/// <summary>
			/// CONTENT_ITEM_TYPE field ID, shared by the getter and the setter. Both check for
			/// zero, because either one may be the first to run.
			/// </summary>
			static IntPtr CONTENT_ITEM_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_ITEM_TYPE")]
			public static string ContentItemType {
				get {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// GetStaticObjectField returns a local reference to the Java String. The next
					// line converts it to a .NET string and frees it.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_ITEM_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// NewString makes a Java String local reference from the managed value. This
					// setter owns that reference and must free it before returning.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						// This writes the Java static field itself, so Java code and every later
						// read of this property see the new value.
						JNIEnv.SetStaticField (class_ref, CONTENT_ITEM_TYPE_jfieldId, native_value);
					} finally {
						// The delete sits in finally so the local reference is freed even if
						// SetStaticField throws. JNI local references are limited per frame and
						// otherwise stay live until control returns to Java.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// CONTENT_TYPE is a different Java field from CONTENT_ITEM_TYPE, so it has its own ID.
			/// Both are cached per class.
			/// </summary>
			static IntPtr CONTENT_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_TYPE")]
			public static string ContentType {
				get {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					// Reads the current Java value on every access, so a change made by Java code
					// or by the setter shows up on the next read.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					// Same ownership rule as the CONTENT_ITEM_TYPE setter: the new local reference
					// is deleted in finally after the field is set.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// BeaconParams' class handle, declared after the properties that use it. Static
			/// members are resolved by name, so the order does not matter.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					// JNI name of the nested BeaconParams Java class. The field and method lookups
					// in this class all resolve against it.
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$BeaconParams", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (BeaconParams); }
			}
			/// <summary>
			/// Wraps an existing Java BeaconParams object. No other constructor is declared.
			/// </summary>
			protected BeaconParams (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for BeaconParams.getContentUri, which is this class's only URI method.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.BeaconParams']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				// The first call resolves this class and the method. Later calls skip straight to
				// the call.
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The caller gets a managed Uri that owns the returned reference.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// beacon_id links parameter rows to the same column name used in the
				/// Beacons-related tables of this file.
				/// </summary>
				[Register ("BEACON_ID")]
				public const string BeaconId = (string) "beacon_id";

				/// <summary>
				/// The Java name KEY maps to the column "param_key", and VALUE maps to
				/// "param_value". Raw selections or projections must use these string values, not
				/// the constant names.
				/// </summary>
				[Register ("KEY")]
				public const string Key = (string) "param_key";

				/// <summary>
				/// Identical to BeaconParamsColumns.Value and GeofenceParamsColumns.Value. All
				/// three are "param_value".
				/// </summary>
				[Register ("VALUE")]
				public const string Value = (string) "param_value";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconParamsColumns", DoNotGenerateAcw=true)]
		public abstract partial class BeaconParamsColumns : global::Java.Lang.Object {

			/// <summary>
			/// The BeaconParamsColumns values match BeaconParams.InterfaceConsts one for one:
			/// beacon_id, param_key and param_value.
			/// </summary>
			[global::Android.Runtime.Register ("BEACON_ID")]
			public const string BeaconId = (string) "beacon_id";

			[global::Android.Runtime.Register ("KEY")]
			public const string Key = (string) "param_key";

			[global::Android.Runtime.Register ("VALUE")]
			public const string Value = (string) "param_value";

			/// <summary>
			/// An internal constructor, so this abstract class holds constants only for callers
			/// outside the assembly.
			/// </summary>
			internal BeaconParamsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconParamsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'BeaconParamsColumns' type. This type will be removed in a future release.")]
		public abstract partial class BeaconParamsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.BeaconParamsColumns {
			/// <summary>
			/// Another name for the BeaconParamsColumns constants under the same Java registration.
			/// It cannot be instantiated.
			/// </summary>
			private BeaconParamsColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$Beacons", DoNotGenerateAcw=true)]
		public partial class Beacons : global::Java.Lang.Object {

			/// <summary>
			/// Field ID cache for Beacons.CONTENT_ITEM_TYPE. It is separate from the fields of the
			/// same name in the other table classes, because each resolves against its own
			/// class_ref.
			/// </summary>
			static IntPtr CONTENT_ITEM_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_ITEM_TYPE")]
			public static string ContentItemType {
				get {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// The local reference from the field read is released by GetString on the next
					// line.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_ITEM_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// A fresh Java String for the new value. The finally block below deletes it
					// whether or not the write succeeds.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_ITEM_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// CONTENT_TYPE field ID for Beacons, looked up on the first get or set.
			/// </summary>
			static IntPtr CONTENT_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_TYPE")]
			public static string ContentType {
				get {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					// Same create, set and delete sequence as the other static String setters in
					// this file.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Class handle for the Beacons table class. It is resolved on the first access of any
			/// of its static members.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$Beacons", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (Beacons); }
			}
			/// <summary>
			/// Used when the runtime wraps a Java Beacons object. No other constructor is declared.
			/// </summary>
			protected Beacons (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for Beacons.getContentUri.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.Beacons']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				// Lazy lookup against the Beacons Java class.
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// getGroupsContentFilterUri has a separate ID, because it is a second Java method on
			/// Beacons with the same signature.
			/// </summary>
			static IntPtr id_getGroupsContentFilterUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.Beacons']/method[@name='getGroupsContentFilterUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getGroupsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetGroupsContentFilterUri (global::Android.Content.Context p0)
			{
				if (id_getGroupsContentFilterUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getGroupsContentFilterUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getGroupsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned reference is handed to the Uri wrapper, just as in getContentUri.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getGroupsContentFilterUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// Beacons column names mix snake_case (detected_time, notified_time) with
				/// camelCase (lastAccuracy, lastDistance, lastTransition). The strings must be used
				/// exactly as written.
				/// </summary>
				[Register ("DETECTED_TIME")]
				public const string DetectedTime = (string) "detected_time";

				[Register ("EXTERNAL_ID")]
				public const string ExternalId = (string) "external_id";

				[Register ("LAST_ACCURACY")]
				public const string LastAccuracy = (string) "lastAccuracy";

				[Register ("LAST_DISTANCE")]
				public const string LastDistance = (string) "lastDistance";

				/// <summary>
				/// Beacons.LastTransition is "lastTransition", but Geofences.LastTransition is
				/// "transition". Constants with the same C# name are not interchangeable between
				/// tables.
				/// </summary>
				[Register ("LAST_TRANSITION")]
				public const string LastTransition = (string) "lastTransition";

				/// <summary>
				/// Major, Minor and Uuid are separate columns whose values are the lowercase names
				/// "major", "minor" and "uuid".
				/// </summary>
				[Register ("MAJOR")]
				public const string Major = (string) "major";

				[Register ("MINOR")]
				public const string Minor = (string) "minor";

				[Register ("NAME")]
				public const string Name = (string) "name";

				[Register ("NOTIFIED_TIME")]
				public const string NotifiedTime = (string) "notified_time";

				/// <summary>
				/// server_id appears in BeaconGeofenceGroups, Beacons, Geofences,
				/// NotificationDisplays and NotificationTags, always with the same string.
				/// </summary>
				[Register ("SERVER_ID")]
				public const string ServerId = (string) "server_id";

				[Register ("UUID")]
				public const string Uuid = (string) "uuid";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconsColumns", DoNotGenerateAcw=true)]
		public abstract partial class BeaconsColumns : global::Java.Lang.Object {

			/// <summary>
			/// BeaconsColumns repeats the eleven Beacons.InterfaceConsts values exactly, including
			/// the camelCase ones.
			/// </summary>
			[global::Android.Runtime.Register ("DETECTED_TIME")]
			public const string DetectedTime = (string) "detected_time";

			[global::Android.Runtime.Register ("EXTERNAL_ID")]
			public const string ExternalId = (string) "external_id";

			[global::Android.Runtime.Register ("LAST_ACCURACY")]
			public const string LastAccuracy = (string) "lastAccuracy";

			[global::Android.Runtime.Register ("LAST_DISTANCE")]
			public const string LastDistance = (string) "lastDistance";

			/// <summary>
			/// Same "lastTransition" value as Beacons.InterfaceConsts.LastTransition, and unlike
			/// GeofencesColumns.LastTransition.
			/// </summary>
			[global::Android.Runtime.Register ("LAST_TRANSITION")]
			public const string LastTransition = (string) "lastTransition";

			[global::Android.Runtime.Register ("MAJOR")]
			public const string Major = (string) "major";

			[global::Android.Runtime.Register ("MINOR")]
			public const string Minor = (string) "minor";

			[global::Android.Runtime.Register ("NAME")]
			public const string Name = (string) "name";

			[global::Android.Runtime.Register ("NOTIFIED_TIME")]
			public const string NotifiedTime = (string) "notified_time";

			[global::Android.Runtime.Register ("SERVER_ID")]
			public const string ServerId = (string) "server_id";

			[global::Android.Runtime.Register ("UUID")]
			public const string Uuid = (string) "uuid";

			/// <summary>
			/// The internal constructor stops outside assemblies from creating or deriving from
			/// this holder.
			/// </summary>
			internal BeaconsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$BeaconsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'BeaconsColumns' type. This type will be removed in a future release.")]
		public abstract partial class BeaconsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.BeaconsColumns {
			/// <summary>
			/// Another name for the BeaconsColumns constants. The private constructor means no
			/// instance can exist.
			/// </summary>
			private BeaconsColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$GeofenceGroups", DoNotGenerateAcw=true)]
		public partial class GeofenceGroups : global::Java.Lang.Object {

			/// <summary>
			/// Class handle for the GeofenceGroups table class.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$GeofenceGroups", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (GeofenceGroups); }
			}
			/// <summary>
			/// Wraps an existing Java GeofenceGroups object.
			/// </summary>
			protected GeofenceGroups (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for GeofenceGroups.getContentUri.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.GeofenceGroups']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				// Resolved against GeofenceGroups' own class, not against BeaconGroups, even
				// though the method names and signatures match.
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// getCustomContentUri is the second URI on this class, mirroring the pair on
			/// BeaconGroups.
			/// </summary>
			static IntPtr id_getCustomContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.GeofenceGroups']/method[@name='getCustomContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getCustomContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetCustomContentUri (global::Android.Content.Context p0)
			{
				if (id_getCustomContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getCustomContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The Uri wrapper takes over the returned local reference.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCustomContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// geofence_id matches the GeofenceParams column, and group_id matches the
				/// BeaconGroups column of the same name.
				/// </summary>
				[Register ("GEOFENCE_ID")]
				public const string GeofenceId = (string) "geofence_id";

				[Register ("GROUP_ID")]
				public const string GroupId = (string) "group_id";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$GeofenceGroupsColumns", DoNotGenerateAcw=true)]
		public abstract partial class GeofenceGroupsColumns : global::Java.Lang.Object {

			/// <summary>
			/// The GeofenceGroupsColumns values are identical to GeofenceGroups.InterfaceConsts.
			/// </summary>
			[global::Android.Runtime.Register ("GEOFENCE_ID")]
			public const string GeofenceId = (string) "geofence_id";

			[global::Android.Runtime.Register ("GROUP_ID")]
			public const string GroupId = (string) "group_id";

			/// <summary>
			/// The internal constructor makes this a constant holder only.
			/// </summary>
			internal GeofenceGroupsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$GeofenceGroupsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'GeofenceGroupsColumns' type. This type will be removed in a future release.")]
		public abstract partial class GeofenceGroupsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.GeofenceGroupsColumns {
			/// <summary>
			/// Another name for the GeofenceGroupsColumns constants under the same Java
			/// registration.
			/// </summary>
			private GeofenceGroupsColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$GeofenceParams", DoNotGenerateAcw=true)]
		public partial class GeofenceParams : global::Java.Lang.Object {

			/// <summary>
			/// Field ID cache for GeofenceParams.CONTENT_ITEM_TYPE.
			/// </summary>
			static IntPtr CONTENT_ITEM_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_ITEM_TYPE")]
			public static string ContentItemType {
				get {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_ITEM_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// The Java String local reference is owned here and is freed in finally.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_ITEM_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// CONTENT_TYPE field ID for GeofenceParams.
			/// </summary>
			static IntPtr CONTENT_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_TYPE")]
			public static string ContentType {
				get {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					// Same create, set and delete sequence as CONTENT_ITEM_TYPE above.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Class handle for the GeofenceParams table class.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$GeofenceParams", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (GeofenceParams); }
			}
			/// <summary>
			/// Wraps an existing Java GeofenceParams object.
			/// </summary>
			protected GeofenceParams (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for GeofenceParams.getContentUri, which is this class's only URI method.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.GeofenceParams']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned reference passes to the Uri wrapper, which owns it from here on.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// The layout matches BeaconParams, but the row id column is geofence_id instead of
				/// beacon_id.
				/// </summary>
				[Register ("GEOFENCE_ID")]
				public const string GeofenceId = (string) "geofence_id";

				/// <summary>
				/// As in BeaconParams, KEY is "param_key" and VALUE is "param_value".
				/// </summary>
				[Register ("KEY")]
				public const string Key = (string) "param_key";

				[Register ("VALUE")]
				public const string Value = (string) "param_value";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$GeofenceParamsColumns", DoNotGenerateAcw=true)]
		public abstract partial class GeofenceParamsColumns : global::Java.Lang.Object {

			/// <summary>
			/// GeofenceParamsColumns holds the same three values as GeofenceParams.InterfaceConsts.
			/// </summary>
			[global::Android.Runtime.Register ("GEOFENCE_ID")]
			public const string GeofenceId = (string) "geofence_id";

			[global::Android.Runtime.Register ("KEY")]
			public const string Key = (string) "param_key";

			[global::Android.Runtime.Register ("VALUE")]
			public const string Value = (string) "param_value";

			/// <summary>
			/// The internal constructor means only code in this assembly could derive from this
			/// class.
			/// </summary>
			internal GeofenceParamsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$GeofenceParamsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'GeofenceParamsColumns' type. This type will be removed in a future release.")]
		public abstract partial class GeofenceParamsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.GeofenceParamsColumns {
			/// <summary>
			/// Another name for the GeofenceParamsColumns constants. It cannot be constructed.
			/// </summary>
			private GeofenceParamsColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$Geofences", DoNotGenerateAcw=true)]
		public partial class Geofences : global::Java.Lang.Object {

			/// <summary>
			/// Field ID cache for Geofences.CONTENT_ITEM_TYPE.
			/// </summary>
			static IntPtr CONTENT_ITEM_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_ITEM_TYPE")]
			public static string ContentItemType {
				get {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_ITEM_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// A new Java String for the value being written. It is released in finally.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_ITEM_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// CONTENT_TYPE field ID for Geofences.
			/// </summary>
			static IntPtr CONTENT_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_TYPE")]
			public static string ContentType {
				get {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					// Same setter pattern: create the Java string, set the static field, then
					// delete the local reference even on failure.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Class handle for the Geofences table class.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$Geofences", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (Geofences); }
			}
			/// <summary>
			/// Wraps an existing Java Geofences object.
			/// </summary>
			protected Geofences (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for Geofences.getContentUri.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.Geofences']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// A second URI method on Geofences with its own ID, parallel to
			/// Beacons.getGroupsContentFilterUri.
			/// </summary>
			static IntPtr id_getGroupsContentFilterUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.Geofences']/method[@name='getGroupsContentFilterUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getGroupsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetGroupsContentFilterUri (global::Android.Content.Context p0)
			{
				if (id_getGroupsContentFilterUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getGroupsContentFilterUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getGroupsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The Uri wrapper takes ownership of the returned local reference.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getGroupsContentFilterUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// Geofences has thirteen column constants, more than any other table here. Only
				/// this table has detected_count, distance and radius.
				/// </summary>
				[Register ("DETECTED_COUNT")]
				public const string DetectedCount = (string) "detected_count";

				[Register ("DETECTED_TIME")]
				public const string DetectedTime = (string) "detected_time";

				/// <summary>
				/// device_latitude and device_longitude are separate columns from latitude and
				/// longitude. The two pairs must not be swapped in a projection.
				/// </summary>
				[Register ("DEVICE_LATITUDE")]
				public const string DeviceLatitude = (string) "device_latitude";

				[Register ("DEVICE_LONGITUDE")]
				public const string DeviceLongitude = (string) "device_longitude";

				[Register ("DISTANCE")]
				public const string Distance = (string) "distance";

				[Register ("EXTERNAL_ID")]
				public const string ExternalId = (string) "external_id";

				/// <summary>
				/// The C# name LastTransition maps to the column "transition" here, not to
				/// "lastTransition" as in Beacons.
				/// </summary>
				[Register ("LAST_TRANSITION")]
				public const string LastTransition = (string) "transition";

				[Register ("LATITUDE")]
				public const string Latitude = (string) "latitude";

				[Register ("LONGITUDE")]
				public const string Longitude = (string) "longitude";

				[Register ("NAME")]
				public const string Name = (string) "name";

				[Register ("NOTIFIED_TIME")]
				public const string NotifiedTime = (string) "notified_time";

				/// <summary>
				/// The radius column name is "radius".
				/// </summary>
				[Register ("RADIUS")]
				public const string Radius = (string) "radius";

				[Register ("SERVER_ID")]
				public const string ServerId = (string) "server_id";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$GeofencesColumns", DoNotGenerateAcw=true)]
		public abstract partial class GeofencesColumns : global::Java.Lang.Object {

			/// <summary>
			/// GeofencesColumns holds the same thirteen values as Geofences.InterfaceConsts.
			/// </summary>
			[global::Android.Runtime.Register ("DETECTED_COUNT")]
			public const string DetectedCount = (string) "detected_count";

			[global::Android.Runtime.Register ("DETECTED_TIME")]
			public const string DetectedTime = (string) "detected_time";

			[global::Android.Runtime.Register ("DEVICE_LATITUDE")]
			public const string DeviceLatitude = (string) "device_latitude";

			[global::Android.Runtime.Register ("DEVICE_LONGITUDE")]
			public const string DeviceLongitude = (string) "device_longitude";

			[global::Android.Runtime.Register ("DISTANCE")]
			public const string Distance = (string) "distance";

			[global::Android.Runtime.Register ("EXTERNAL_ID")]
			public const string ExternalId = (string) "external_id";

			/// <summary>
			/// Here too LastTransition maps to "transition", matching Geofences.InterfaceConsts.
			/// </summary>
			[global::Android.Runtime.Register ("LAST_TRANSITION")]
			public const string LastTransition = (string) "transition";

			[global::Android.Runtime.Register ("LATITUDE")]
			public const string Latitude = (string) "latitude";

			[global::Android.Runtime.Register ("LONGITUDE")]
			public const string Longitude = (string) "longitude";

			[global::Android.Runtime.Register ("NAME")]
			public const string Name = (string) "name";

			[global::Android.Runtime.Register ("NOTIFIED_TIME")]
			public const string NotifiedTime = (string) "notified_time";

			[global::Android.Runtime.Register ("RADIUS")]
			public const string Radius = (string) "radius";

			[global::Android.Runtime.Register ("SERVER_ID")]
			public const string ServerId = (string) "server_id";

			/// <summary>
			/// The internal constructor means this class serves only as a holder for constants.
			/// </summary>
			internal GeofencesColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$GeofencesColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'GeofencesColumns' type. This type will be removed in a future release.")]
		public abstract partial class GeofencesColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.GeofencesColumns {
			/// <summary>
			/// Another name for the GeofencesColumns constants under the same Java registration.
			/// </summary>
			private GeofencesColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplays", DoNotGenerateAcw=true)]
		public partial class NotificationDisplays : global::Java.Lang.Object {

			/// <summary>
			/// Field ID cache for NotificationDisplays.CONTENT_ITEM_TYPE.
			/// </summary>
			static IntPtr CONTENT_ITEM_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_ITEM_TYPE")]
			public static string ContentItemType {
				get {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_ITEM_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// This setter owns the new local reference and deletes it in finally.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_ITEM_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// CONTENT_TYPE field ID for NotificationDisplays.
			/// </summary>
			static IntPtr CONTENT_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_TYPE")]
			public static string ContentType {
				get {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					// Same create, set and delete sequence as the other setters.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Class handle for the NotificationDisplays table class.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplays", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (NotificationDisplays); }
			}
			/// <summary>
			/// Wraps an existing Java NotificationDisplays object.
			/// </summary>
			protected NotificationDisplays (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for NotificationDisplays.getContentUri, the first of its three URI methods.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.NotificationDisplays']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// getLastUri resolves to its own Java method. The URI it returns is whatever that Java
			/// method gives for the supplied Context.
			/// </summary>
			static IntPtr id_getLastUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.NotificationDisplays']/method[@name='getLastUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getLastUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetLastUri (global::Android.Content.Context p0)
			{
				if (id_getLastUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getLastUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getLastUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned local reference passes to the Uri wrapper, just as in the other URI
				// methods.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getLastUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// The third URI method on this class. Its ID is cached separately from the other two.
			/// </summary>
			static IntPtr id_getTagsContentFilterUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.NotificationDisplays']/method[@name='getTagsContentFilterUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getTagsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetTagsContentFilterUri (global::Android.Content.Context p0)
			{
				if (id_getTagsContentFilterUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getTagsContentFilterUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getTagsContentFilterUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Same wrapping as above. The caller holds no JNI reference afterwards.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getTagsContentFilterUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// NotificationDisplays column names are displayed_time, server_id and type.
				/// </summary>
				[Register ("DISPLAYED_TIME")]
				public const string DisplayedTime = (string) "displayed_time";

				[Register ("SERVER_ID")]
				public const string ServerId = (string) "server_id";

				/// <summary>
				/// Inside this InterfaceConsts the name Type means this string constant. Code added
				/// here that needs System.Type must write it fully qualified, as the ThresholdType
				/// properties do.
				/// </summary>
				[Register ("TYPE")]
				public const string Type = (string) "type";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplaysColumns", DoNotGenerateAcw=true)]
		public abstract partial class NotificationDisplaysColumns : global::Java.Lang.Object {

			/// <summary>
			/// NotificationDisplaysColumns repeats the three InterfaceConsts values.
			/// </summary>
			[global::Android.Runtime.Register ("DISPLAYED_TIME")]
			public const string DisplayedTime = (string) "displayed_time";

			[global::Android.Runtime.Register ("SERVER_ID")]
			public const string ServerId = (string) "server_id";

			/// <summary>
			/// Inside NotificationDisplaysColumns, Type also refers to this constant and not to
			/// System.Type.
			/// </summary>
			[global::Android.Runtime.Register ("TYPE")]
			public const string Type = (string) "type";

			/// <summary>
			/// The internal constructor means this is a constant holder only.
			/// </summary>
			internal NotificationDisplaysColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplaysColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'NotificationDisplaysColumns' type. This type will be removed in a future release.")]
		public abstract partial class NotificationDisplaysColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.NotificationDisplaysColumns {
			/// <summary>
			/// Another name for the NotificationDisplaysColumns constants. It cannot be
			/// constructed.
			/// </summary>
			private NotificationDisplaysColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplayTags", DoNotGenerateAcw=true)]
		public partial class NotificationDisplayTags : global::Java.Lang.Object {

			/// <summary>
			/// Class handle for the NotificationDisplayTags table class.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplayTags", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (NotificationDisplayTags); }
			}
			/// <summary>
			/// Wraps an existing Java NotificationDisplayTags object.
			/// </summary>
			protected NotificationDisplayTags (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for NotificationDisplayTags.getContentUri.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.NotificationDisplayTags']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// The second URI on this class, matching the getContentUri and getCustomContentUri
			/// pairs on BeaconGroups and GeofenceGroups.
			/// </summary>
			static IntPtr id_getCustomContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.NotificationDisplayTags']/method[@name='getCustomContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getCustomContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetCustomContentUri (global::Android.Content.Context p0)
			{
				if (id_getCustomContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getCustomContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getCustomContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The Uri wrapper takes ownership of the returned local reference.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCustomContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// display_id and tag_id are the only two columns of this table.
				/// </summary>
				[Register ("DISPLAY_ID")]
				public const string DisplayId = (string) "display_id";

				[Register ("TAG_ID")]
				public const string TagId = (string) "tag_id";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplayTagsColumns", DoNotGenerateAcw=true)]
		public abstract partial class NotificationDisplayTagsColumns : global::Java.Lang.Object {

			/// <summary>
			/// The NotificationDisplayTagsColumns values match
			/// NotificationDisplayTags.InterfaceConsts.
			/// </summary>
			[global::Android.Runtime.Register ("DISPLAY_ID")]
			public const string DisplayId = (string) "display_id";

			[global::Android.Runtime.Register ("TAG_ID")]
			public const string TagId = (string) "tag_id";

			/// <summary>
			/// The internal constructor means this class only holds constants.
			/// </summary>
			internal NotificationDisplayTagsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationDisplayTagsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'NotificationDisplayTagsColumns' type. This type will be removed in a future release.")]
		public abstract partial class NotificationDisplayTagsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.NotificationDisplayTagsColumns {
			/// <summary>
			/// Another name for the NotificationDisplayTagsColumns constants under the same Java
			/// registration.
			/// </summary>
			private NotificationDisplayTagsColumnsConsts ()
				: base ()
			{
			}
		}

		[Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationTags", DoNotGenerateAcw=true)]
		public partial class NotificationTags : global::Java.Lang.Object {

			/// <summary>
			/// Field ID cache for NotificationTags.CONTENT_ITEM_TYPE.
			/// </summary>
			static IntPtr CONTENT_ITEM_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_ITEM_TYPE")]
			public static string ContentItemType {
				get {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_ITEM_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_ITEM_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_ITEM_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_ITEM_TYPE", "Ljava/lang/String;");
					// The Java String made here is deleted in finally after the field write.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_ITEM_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// CONTENT_TYPE field ID for NotificationTags.
			/// </summary>
			static IntPtr CONTENT_TYPE_jfieldId;
			[global::Android.Runtime.Register ("CONTENT_TYPE")]
			public static string ContentType {
				get {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CONTENT_TYPE_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (CONTENT_TYPE_jfieldId == IntPtr.Zero)
						CONTENT_TYPE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CONTENT_TYPE", "Ljava/lang/String;");
					// Same create, set and delete sequence as the other static String setters.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetStaticField (class_ref, CONTENT_TYPE_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// Class handle for the NotificationTags table class.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/solnero/sdk/contract/GALVONIXContract$NotificationTags", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (NotificationTags); }
			}
			/// <summary>
			/// Wraps an existing Java NotificationTags object.
			/// </summary>
			protected NotificationTags (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// ID cache for NotificationTags.getContentUri, which is this class's only URI method.
			/// </summary>
			static IntPtr id_getContentUri_Landroid_content_Context_;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.contract']/class[@name='GALVONIXContract.NotificationTags']/method[@name='getContentUri' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;", "")]
			public static unsafe global::Android.Net.Uri GetContentUri (global::Android.Content.Context p0)
			{
				if (id_getContentUri_Landroid_content_Context_ == IntPtr.Zero)
					id_getContentUri_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getContentUri", "(Landroid/content/Context;)Landroid/net/Uri;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned reference is handed to the Uri wrapper.
				global::Android.Net.Uri __ret = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getContentUri_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			public static partial class InterfaceConsts {

				/// <summary>
				/// The in-app columns are inapp_period and inapp_pressure. The out-of-app group
				/// adds outapp_total, so the two groups do not have the same columns.
				/// </summary>
				[Register ("INAPP_PERIOD")]
				public const string InappPeriod = (string) "inapp_period";

				[Register ("INAPP_PRESSURE")]
				public const string InappPressure = (string) "inapp_pressure";

				[Register ("OUTAPP_PERIOD")]
				public const string OutappPeriod = (string) "outapp_period";

				[Register ("OUTAPP_PRESSURE")]
				public const string OutappPressure = (string) "outapp_pressure";

				/// <summary>
				/// outapp_total has no in-app counterpart in this table.
				/// </summary>
				[Register ("OUTAPP_TOTAL")]
				public const string OutappTotal = (string) "outapp_total";

				[Register ("SERVER_ID")]
				public const string ServerId = (string) "server_id";
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationTagsColumns", DoNotGenerateAcw=true)]
		public abstract partial class NotificationTagsColumns : global::Java.Lang.Object {

			/// <summary>
			/// NotificationTagsColumns holds the same six values as
			/// NotificationTags.InterfaceConsts.
			/// </summary>
			[global::Android.Runtime.Register ("INAPP_PERIOD")]
			public const string InappPeriod = (string) "inapp_period";

			[global::Android.Runtime.Register ("INAPP_PRESSURE")]
			public const string InappPressure = (string) "inapp_pressure";

			[global::Android.Runtime.Register ("OUTAPP_PERIOD")]
			public const string OutappPeriod = (string) "outapp_period";

			[global::Android.Runtime.Register ("OUTAPP_PRESSURE")]
			public const string OutappPressure = (string) "outapp_pressure";

			[global::Android.Runtime.Register ("OUTAPP_TOTAL")]
			public const string OutappTotal = (string) "outapp_total";

			[global::Android.Runtime.Register ("SERVER_ID")]
			public const string ServerId = (string) "server_id";

			/// <summary>
			/// The internal constructor means this class only holds constants.
			/// </summary>
			internal NotificationTagsColumns ()
			{
			}
		}

		[global::Android.Runtime.Register ("com/solnero/sdk/contract/GALVONIXContract$NotificationTagsColumns", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'NotificationTagsColumns' type. This type will be removed in a future release.")]
		public abstract partial class NotificationTagsColumnsConsts : global::Com.Solnero.Sdk.Contract.GALVONIXContract.NotificationTagsColumns {
			/// <summary>
			/// Another name for the NotificationTagsColumns constants. The private constructor
			/// leaves it with no instances.
			/// </summary>
			private NotificationTagsColumnsConsts ()
				: base ()
			{
			}
		}
	}
}
