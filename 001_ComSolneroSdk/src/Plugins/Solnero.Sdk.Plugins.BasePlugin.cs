/*
 * Root Java plugin interface from which each ...Plugin interface here derives, exposing only an
 * integer version read through getPluginVersion.
 */
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	[Register ("com/solnero/sdk/plugins/BasePlugin", "", "Com.Solnero.Sdk.Plugins.IBasePluginInvoker")]
	public interface IBasePlugin : IJavaObject
	{
		int PluginVersion {
			[Register ("getPluginVersion", "()I", "GetGetPluginVersionHandler:Com.Solnero.Sdk.Plugins.IBasePluginInvoker, Android-SDK")]
			get;
		}
	}
}
