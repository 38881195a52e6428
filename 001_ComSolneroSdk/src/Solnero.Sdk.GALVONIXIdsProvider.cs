/*
 * Binds the Java GALVONIXIdsProvider interface under the C# name IA4SIdsProvider; implementers
 * return two strings, a partner id and a private key, each read using an Android Context.
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk
{
	[Register ("com/solnero/sdk/GALVONIXIdsProvider", "", "Com.Solnero.Sdk.IA4SIdsProviderInvoker")]
	public interface IA4SIdsProvider : IJavaObject
	{
		[Register ("getPartnerId", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetPartnerId_Landroid_content_Context_Handler:Com.Solnero.Sdk.IA4SIdsProviderInvoker, Android-SDK")]
		string GetPartnerId (global::Android.Content.Context p0);

		[Register ("getPrivateKey", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetPrivateKey_Landroid_content_Context_Handler:Com.Solnero.Sdk.IA4SIdsProviderInvoker, Android-SDK")]
		string GetPrivateKey (global::Android.Content.Context p0);
	}
}
