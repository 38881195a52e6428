/*
 * Binds the Java BeaconProviderCallback interface to C#, so Java code can report the bound beacon
 * providers through a single callback method.
 */
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Solnero.Sdk.Plugins.Beacons
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.solnero.sdk.plugins.beacons']/interface[@name='BeaconProviderCallback']"
	[Register ("com/solnero/sdk/plugins/beacons/BeaconProviderCallback", "", "Com.Solnero.Sdk.Plugins.Beacons.IBeaconProviderCallbackInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface IBeaconProviderCallback : IJavaObject
	{

		// The JNI signature (Ljava/util/List;)V means Java passes a java.util.List and expects no
		// result; it arrives here as a non-generic IList.
		[Register ("onProvidersBinded", "(Ljava/util/List;)V", "GetOnProvidersBinded_Ljava_util_List_Handler:Com.Solnero.Sdk.Plugins.Beacons.IBeaconProviderCallbackInvoker, Android-SDK")]
		void OnProvidersBinded (global::System.Collections.IList p0);

	}
}
