/*
 * Binds the Java BeaconPlugin interface, whose one method checks, for a given Context, whether a
 * beacon service is declared, returning a boolean.
 */
using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/BeaconPlugin", "", "Com.Solnero.Sdk.Plugins.IBeaconPluginInvoker")]
	public interface IBeaconPlugin : IBasePlugin
	{
		[Register ("isBeaconServiceDeclared", "(Landroid/content/Context;)Z", "GetIsBeaconServiceDeclared_Landroid_content_Context_Handler:Com.Solnero.Sdk.Plugins.IBeaconPluginInvoker, Android-SDK")]
		bool IsBeaconServiceDeclared (global::Android.Content.Context p0);
	}
}
