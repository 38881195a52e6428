using Android.Content;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins
{
	/// <summary>
	/// Location plugins extend IBasePlugin only.
	/// </summary>
	[Register ("com/solnero/sdk/plugins/LocationPlugin", "", "Com.Solnero.Sdk.Plugins.ILocationPluginInvoker")]
	public interface ILocationPlugin : IBasePlugin
	{
		/// <summary>
		/// The two J parameters are Java longs; the callback type is the nested Callback interface
		/// of GALVONIX.
		/// </summary>
		[Register ("connect", "(Landroid/content/Context;JJLcom/solnero/sdk/GALVONIX$Callback;)Z", "GetConnect_Landroid_content_Context_JJLcom_solnero_sdk_GALVONIX_Callback_Handler:Com.Solnero.Sdk.Plugins.ILocationPluginInvoker, Android-SDK")]
		bool Connect (global::Android.Content.Context p0, long p1, long p2, global::Com.Solnero.Sdk.GALVONIX.ICallback p3);

		/// <summary>
		/// Takes no arguments, unlike Connect, which takes a Context.
		/// </summary>
		[Register ("disconnect", "()V", "GetDisconnectHandler:Com.Solnero.Sdk.Plugins.ILocationPluginInvoker, Android-SDK")]
		void Disconnect ();
	}
}
