/*
 * Binds the Java AdvertiserPlugin interface, which reads an advertising identifier and a
 * limit-ad-tracking flag, each from a given Android Context.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/AdvertiserPlugin", "", "Com.Solnero.Sdk.Plugins.IAdvertiserPluginInvoker")]
	public interface IAdvertiserPlugin : IBasePlugin
	{
		/// <summary>
		/// The Java String result is marshalled to a C# string, so a Java null arrives as null.
		/// </summary>
		[Register ("getId", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetId_Landroid_content_Context_Handler:Com.Solnero.Sdk.Plugins.IAdvertiserPluginInvoker, Android-SDK")]
		string GetId (global::Android.Content.Context p0);

		[Register ("isLimitAdTrackingEnabled", "(Landroid/content/Context;)Z", "GetIsLimitAdTrackingEnabled_Landroid_content_Context_Handler:Com.Solnero.Sdk.Plugins.IAdvertiserPluginInvoker, Android-SDK")]
		bool IsLimitAdTrackingEnabled (global::Android.Content.Context p0);
	}
}
