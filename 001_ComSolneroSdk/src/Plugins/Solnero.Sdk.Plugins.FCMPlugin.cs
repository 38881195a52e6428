/*
 * Binds the Java FCMPlugin interface, a push plugin that adds Firebase initialisation and an
 * unregister call taking a string rather than a Context.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/FCMPlugin", "", "Com.Solnero.Sdk.Plugins.IFCMPluginInvoker")]
	public interface IFCMPlugin : IPushPlugin
	{
		/// <summary>
		/// Returns nothing, so success is not reported through a result.
		/// </summary>
		[Register ("initFirebase", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", "GetInitFirebase_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Handler:Com.Solnero.Sdk.Plugins.IFCMPluginInvoker, Android-SDK")]
		void InitFirebase (global::Android.Content.Context p0, string p1, string p2);

		[Register ("unregister", "(Ljava/lang/String;)V", "GetUnregister_Ljava_lang_String_Handler:Com.Solnero.Sdk.Plugins.IFCMPluginInvoker, Android-SDK")]
		void Unregister (string p0);
	}
}
