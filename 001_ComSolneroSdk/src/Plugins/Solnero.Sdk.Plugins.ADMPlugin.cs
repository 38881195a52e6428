/*
 * Binds the Java ADMPlugin interface, a push plugin that adds a support check and an unregister
 * call, each taking an Android Context and returning a boolean.
 */
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/ADMPlugin", "", "Com.Solnero.Sdk.Plugins.IADMPluginInvoker")]
	public interface IADMPlugin : IPushPlugin
	{
		[Register ("isSupported", "(Landroid/content/Context;)Z", "GetIsSupported_Landroid_content_Context_Handler:Com.Solnero.Sdk.Plugins.IADMPluginInvoker, Android-SDK")]
		bool IsSupported (global::Android.Content.Context p0);

		/// <summary>
		/// Only the Context is passed here; no registration string is needed.
		/// </summary>
		[Register ("unregister", "(Landroid/content/Context;)Z", "GetUnregister_Landroid_content_Context_Handler:Com.Solnero.Sdk.Plugins.IADMPluginInvoker, Android-SDK")]
		bool Unregister (global::Android.Content.Context p0);
	}
}
