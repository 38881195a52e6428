using System;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins.Model
{
    /// <summary>
    /// A geofence handed to IGeofencePlugin.Add. The binding names it only as that array's element
    /// type, so only its peer members are bound.
    /// </summary>
    [Register ("com/solnero/sdk/plugins/model/Geofence", DoNotGenerateAcw=true)]
    public class Geofence : global::Java.Lang.Object
    {
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get { return JNIEnv.FindClass ("com/solnero/sdk/plugins/model/Geofence", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (Geofence); }
        }

        protected Geofence (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
