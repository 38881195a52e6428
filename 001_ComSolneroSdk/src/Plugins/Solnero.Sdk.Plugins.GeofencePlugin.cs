/*
 * Binds the Java GeofencePlugin interface, so callers can check whether a geofencing service is
 * declared, add geofences given as an array of Geofence model objects, and remove them by an array
 * of strings, each call taking a Context.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/GeofencePlugin", "", "Com.Solnero.Sdk.Plugins.IGeofencePluginInvoker")]
	public interface IGeofencePlugin : IBasePlugin
	{
		/// <summary>
		/// The C# array maps to a Java Geofence[] whose elements cross JNI as Java objects.
		/// </summary>
		[Register ("add", "(Landroid/content/Context;[Lcom/solnero/sdk/plugins/model/Geofence;)V", "GetAdd_Landroid_content_Context_arrayLcom_solnero_sdk_plugins_model_Geofence_Handler:Com.Solnero.Sdk.Plugins.IGeofencePluginInvoker, Android-SDK")]
		void Add (global::Android.Content.Context p0, global::Com.Solnero.Sdk.Plugins.Model.Geofence[] p1);

		[Register ("isGeofencingServiceDeclared", "(Landroid/content/Context;)Z", "GetIsGeofencingServiceDeclared_Landroid_content_Context_Handler:Com.Solnero.Sdk.Plugins.IGeofencePluginInvoker, Android-SDK")]
		bool IsGeofencingServiceDeclared (global::Android.Content.Context p0);

		/// <summary>
		/// The strings cross as a Java String[], and nothing is returned.
		/// </summary>
		[Register ("remove", "(Landroid/content/Context;[Ljava/lang/String;)V", "GetRemove_Landroid_content_Context_arrayLjava_lang_String_Handler:Com.Solnero.Sdk.Plugins.IGeofencePluginInvoker, Android-SDK")]
		void Remove (global::Android.Content.Context p0, string[] p1);
	}
}
