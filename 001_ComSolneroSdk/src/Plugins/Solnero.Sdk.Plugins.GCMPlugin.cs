/*
 * Binds the Java GCMPlugin interface, a push plugin whose unregister takes a Context and a string
 * and returns a boolean, unlike the void FCM unregister.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/GCMPlugin", "", "Com.Solnero.Sdk.Plugins.IGCMPluginInvoker")]
	public interface IGCMPlugin : IPushPlugin
	{
		[Register ("unregister", "(Landroid/content/Context;Ljava/lang/String;)Z", "GetUnregister_Landroid_content_Context_Ljava_lang_String_Handler:Com.Solnero.Sdk.Plugins.IGCMPluginInvoker, Android-SDK")]
		bool Unregister (global::Android.Content.Context p0, string p1);
	}
}
