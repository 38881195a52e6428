/*
 * Exposes a Java service-connection interface to C#; it extends Android's IServiceConnection, so
 * implementers also handle the connect and disconnect callbacks, and it adds one getter for a
 * provider object.
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins.Beacons
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.solnero.sdk.plugins.beacons']/interface[@name='IBeaconServiceConnection']"
	[Register ("com/solnero/sdk/plugins/beacons/IBeaconServiceConnection", "", "Com.Solnero.Sdk.Plugins.Beacons.IBeaconServiceConnectionInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface IBeaconServiceConnection : global::Android.Content.IServiceConnection
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnero.sdk.plugins.beacons']/interface[@name='IBeaconServiceConnection']/method[@name='getProvider' and count(parameter)=0]"
		Java.Lang.Object Provider {
			// The Java signature returns a plain Object, so callers must cast the provider
			// themselves, because the Java type parameter T is not carried into C#.
			[Register ("getProvider", "()Ljava/lang/Object;", "GetGetProviderHandler:Com.Solnero.Sdk.Plugins.Beacons.IBeaconServiceConnectionInvoker, Android-SDK")]
			get;
		}

	}
}
