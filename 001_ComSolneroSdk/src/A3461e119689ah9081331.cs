using System;
using Android.Runtime;

namespace Com.Solnero.Sdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']"
	[global::Android.Runtime.Register ("com/solnero/sdk/Constants", DoNotGenerateAcw=true)]
	public sealed class Constants : global::Java.Lang.Object {

		/// <summary>
		/// The consts in this class are inlined into callers, so changing a value here does not
		/// alter assemblies already compiled against it. Some values are duplicated rather than
		/// shared. SdkBuildVersion holds the same "66b42398" as BuildConfig.GitCommitNumber, and
		/// SdkVersion is BuildConfig.VersionName with an "A" in front: "3.8.4" becomes "A3.8.4".
		/// Keep these in step by hand when updating either class. Most Action, Category and Extra
		/// values begin with "com.solnero.sdk.", while the logging and sendAppData names are bare
		/// words. Each Plugin name is paired with a Plugin version of the same stem, except the
		/// beacon version, which is the property further down.
		/// </summary>
		internal    new        static IntPtr java_class_handle;
		internal    new        static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/solnero/sdk/Constants", ref java_class_handle);
			}
		}

		/// <summary>
		/// The base class uses ThresholdClass and ThresholdType to choose between virtual and
		/// non-virtual Java calls for this type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Constants); }
		}

		/// <summary>
		/// This is the only constructor, and it is internal, so code outside this assembly cannot
		/// create a Constants instance. The class serves only as a holder for its consts and the
		/// static getter.
		/// </summary>
		internal Constants (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTION_CLICKED']"
		[Register ("ACTION_CLICKED")]
		public const string ActionClicked = (string) "com.solnero.sdk.intent.action.CLICKED";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTION_CLOSED']"
		[Register ("ACTION_CLOSED")]
		public const string ActionClosed = (string) "com.solnero.sdk.intent.action.CLOSED";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTION_DISMISSED']"
		[Register ("ACTION_DISMISSED")]
		public const string ActionDismissed = (string) "com.solnero.sdk.intent.action.DISMISSED";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTION_DISPLAYED']"
		[Register ("ACTION_DISPLAYED")]
		public const string ActionDisplayed = (string) "com.solnero.sdk.intent.action.DISPLAYED";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTION_QUERY']"
		[Register ("ACTION_QUERY")]
		public const string ActionQuery = (string) "com.solnero.sdk.intent.action.QUERY";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTION_TRIGGER']"
		[Register ("ACTION_TRIGGER")]
		public const string ActionTrigger = (string) "com.solnero.sdk.intent.action.TRIGGER";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTIVATE_INTERNAL_LOGGING_SDK_ACTION']"
		[Register ("ACTIVATE_INTERNAL_LOGGING_SDK_ACTION")]
		public const string ActivateInternalLoggingSdkAction = (string) "activateInternalLogging";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='ACTIVATE_LOGGING_SDK_ACTION']"
		[Register ("ACTIVATE_LOGGING_SDK_ACTION")]
		public const string ActivateLoggingSdkAction = (string) "activateLogging";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_BEACON_NOTIFICATIONS']"
		[Register ("CATEGORY_BEACON_NOTIFICATIONS")]
		public const string CategoryBeaconNotifications = (string) "com.solnero.sdk.intent.category.BEACON_NOTIFICATIONS";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_GEOFENCE_NOTIFICATIONS']"
		[Register ("CATEGORY_GEOFENCE_NOTIFICATIONS")]
		public const string CategoryGeofenceNotifications = (string) "com.solnero.sdk.intent.category.GEOFENCE_NOTIFICATIONS";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_IDFV']"
		[Register ("CATEGORY_IDFV")]
		public const string CategoryIdfv = (string) "com.solnero.sdk.intent.category.ANONYM_ID";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_INAPP_NOTIFICATIONS']"
		[Register ("CATEGORY_INAPP_NOTIFICATIONS")]
		public const string CategoryInappNotifications = (string) "com.solnero.sdk.intent.category.INAPP_NOTIFICATIONS";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_INBOX_NOTIFICATIONS']"
		[Register ("CATEGORY_INBOX_NOTIFICATIONS")]
		public const string CategoryInboxNotifications = (string) "com.solnero.sdk.intent.category.INBOX_NOTIFICATIONS";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_NOTIFICATION_ACTION_CLICK']"
		[Register ("CATEGORY_NOTIFICATION_ACTION_CLICK")]
		public const string CategoryNotificationActionClick = (string) "com.solnero.sdk.notification.action.CLICK";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_NOTIFICATION_ACTION_DISMISS']"
		[Register ("CATEGORY_NOTIFICATION_ACTION_DISMISS")]
		public const string CategoryNotificationActionDismiss = (string) "com.solnero.sdk.notification.action.DISMISS";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='CATEGORY_PUSH_NOTIFICATIONS']"
		[Register ("CATEGORY_PUSH_NOTIFICATIONS")]
		public const string CategoryPushNotifications = (string) "com.solnero.sdk.intent.category.PUSH_NOTIFICATIONS";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='DISABLE_INTERNAL_LOGGING_SDK_ACTION']"
		[Register ("DISABLE_INTERNAL_LOGGING_SDK_ACTION")]
		public const string DisableInternalLoggingSdkAction = (string) "disableInternalLogging";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='DISABLE_LOGGING_SDK_ACTION']"
		[Register ("DISABLE_LOGGING_SDK_ACTION")]
		public const string DisableLoggingSdkAction = (string) "disableLogging";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='EXTRA_BEACON_PAYLOAD']"
		[Register ("EXTRA_BEACON_PAYLOAD")]
		public const string ExtraBeaconPayload = (string) "com.solnero.sdk.extra.BEACON_PAYLOAD";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='EXTRA_FILE_CONTENT']"
		[Register ("EXTRA_FILE_CONTENT")]
		public const string ExtraFileContent = (string) "com.norlavex.sdk.extra.file.content";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='EXTRA_GCM_PAYLOAD']"
		[Register ("EXTRA_GCM_PAYLOAD")]
		public const string ExtraGcmPayload = (string) "com.solnero.sdk.extra.GCM_PAYLOAD";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='EXTRA_GEOFENCE_PAYLOAD']"
		[Register ("EXTRA_GEOFENCE_PAYLOAD")]
		public const string ExtraGeofencePayload = (string) "com.solnero.sdk.extra.GEOFENCE_PAYLOAD";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='MIN_SUPPORTED_VERSION']"
		[Register ("MIN_SUPPORTED_VERSION")]
		public const int MinSupportedVersion = (int) 14;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_ADM_NAME']"
		[Register ("PLUGIN_ADM_NAME")]
		public const string PluginAdmName = (string) "com.solnero.sdk.plugins.amazon.ADM";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_ADM_VERSION']"
		[Register ("PLUGIN_ADM_VERSION")]
		public const int PluginAdmVersion = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_ADVERTISER_NAME']"
		[Register ("PLUGIN_ADVERTISER_NAME")]
		public const string PluginAdvertiserName = (string) "com.solnero.sdk.plugins.GooglePlayServices.AdvertiserId";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_ADVERTISER_VERSION']"
		[Register ("PLUGIN_ADVERTISER_VERSION")]
		public const int PluginAdvertiserVersion = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_BADGER_NAME']"
		[Register ("PLUGIN_BADGER_NAME")]
		public const string PluginBadgerName = (string) "com.solnero.sdk.plugins.badger.BadgerFactory";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_BADGER_VERSION']"
		[Register ("PLUGIN_BADGER_VERSION")]
		public const int PluginBadgerVersion = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_BEACON_NAME']"
		[Register ("PLUGIN_BEACON_NAME")]
		public const string PluginBeaconName = (string) "com.solnero.sdk.plugins.beacons.Beacon";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_FCM_NAME']"
		[Register ("PLUGIN_FCM_NAME")]
		public const string PluginFcmName = (string) "com.solnero.sdk.plugins.fcm.FCM";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_FCM_VERSION']"
		[Register ("PLUGIN_FCM_VERSION")]
		public const int PluginFcmVersion = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_GCM_NAME']"
		[Register ("PLUGIN_GCM_NAME")]
		public const string PluginGcmName = (string) "com.solnero.sdk.plugins.GooglePlayServices.GCM";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_GCM_VERSION']"
		[Register ("PLUGIN_GCM_VERSION")]
		public const int PluginGcmVersion = (int) 2;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_GEOFENCING_NAME']"
		[Register ("PLUGIN_GEOFENCING_NAME")]
		public const string PluginGeofencingName = (string) "com.solnero.sdk.plugins.GooglePlayServices.Geofencing";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_GEOFENCING_VERSION']"
		[Register ("PLUGIN_GEOFENCING_VERSION")]
		public const int PluginGeofencingVersion = (int) 3;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_LOCATION_NAME']"
		[Register ("PLUGIN_LOCATION_NAME")]
		public const string PluginLocationName = (string) "com.solnero.sdk.plugins.GooglePlayServices.Location";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='PLUGIN_LOCATION_VERSION']"
		[Register ("PLUGIN_LOCATION_VERSION")]
		public const int PluginLocationVersion = (int) 1;

		/// <summary>
		/// PluginBeaconVersion is the one plugin version that is read from Java on each access.
		/// PluginAdmVersion (1), PluginGcmVersion (2) and PluginGeofencingVersion (3) are
		/// compile-time consts instead. Because it is a property, it cannot appear in a constant
		/// expression, a switch label or an attribute argument. It also costs a JNI call every time
		/// it is read.
		/// </summary>
		static IntPtr id_getPluginBeaconVersion;
		public static int PluginBeaconVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/method[@name='getPluginBeaconVersion' and count(parameter)=0]"
			[Register ("getPluginBeaconVersion", "()I", "GetGetPluginBeaconVersionHandler")]
			get {
				// The method ID is cached after the first lookup. Only the static call itself
				// repeats on each get.
				if (id_getPluginBeaconVersion == IntPtr.Zero)
					id_getPluginBeaconVersion = JNIEnv.GetStaticMethodID (class_ref, "getPluginBeaconVersion", "()I");
				// Per JNI, looking up a static method initializes the Java class if it has not
				// been initialized yet. So the first read can run the class's static initializer.
				return JNIEnv.CallStaticIntMethod (class_ref, id_getPluginBeaconVersion);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='SDK_BUILD_VERSION']"
		[Register ("SDK_BUILD_VERSION")]
		public const string SdkBuildVersion = (string) "66b42398";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='SDK_VERSION']"
		[Register ("SDK_VERSION")]
		public const string SdkVersion = (string) "A3.8.4";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnero.sdk']/class[@name='Constants']/field[@name='SEND_APP_DATA_SDK_ACTION']"
		[Register ("SEND_APP_DATA_SDK_ACTION")]
		public const string SendAppDataSdkAction = (string) "sendAppData";
	}
}
