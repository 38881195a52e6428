/*
 * Binds the Java BadgerPlugin interface, which takes a Context and an integer count to set a
 * badge.
 */
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/BadgerPlugin", "", "Com.Solnero.Sdk.Plugins.IBadgerPluginInvoker")]
	public interface IBadgerPlugin : IBasePlugin
	{
		/// <summary>
		/// Per (Landroid/content/Context;I)V, the int maps to a Java int and nothing is returned.
		/// </summary>
		[Register ("setBadge", "(Landroid/content/Context;I)V", "GetSetBadge_Landroid_content_Context_IHandler:Com.Solnero.Sdk.Plugins.IBadgerPluginInvoker, Android-SDK")]
		void SetBadge (global::Android.Content.Context p0, int p1);
	}
}
