/*
 * Base push interface for the ADM, FCM and GCM plugins here, adding one register call that takes a
 * Context and a string and returns a string.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/PushPlugin", "", "Com.Solnero.Sdk.Plugins.IPushPluginInvoker")]
	public interface IPushPlugin : IBasePlugin
	{
		[Register ("register", "(Landroid/content/Context;Ljava/lang/String;)Ljava/lang/String;", "GetRegister_Landroid_content_Context_Ljava_lang_String_Handler:Com.Solnero.Sdk.Plugins.IPushPluginInvoker, Android-SDK")]
		string Register (global::Android.Content.Context p0, string p1);
	}
}
