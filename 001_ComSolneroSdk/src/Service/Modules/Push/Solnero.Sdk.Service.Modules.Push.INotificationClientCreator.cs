/*
 * Binds a Java interface through which client code shapes notifications. Given a Context and a
 * Bundle, an implementer supplies the main intent, intents for buttons, a large icon as a bitmap
 * or a URL, and can replace a Notification that is already built. Each method is a JNI-registered
 * callback, and its handler lives in the invoker class named in the Register attribute.
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk.Service.Modules.Push
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.solnero.sdk.service.modules.push']/interface[@name='NotificationClientCreator']"
	[Register ("com/solnero/sdk/service/modules/push/NotificationClientCreator", "", "Com.Solnero.Sdk.Service.Modules.Push.INotificationClientCreatorInvoker")]
	public interface INotificationClientCreator : IJavaObject
	{

		/// <summary>
		/// An int is passed beside the Context and Bundle to tell buttons apart; the returned
		/// Intent maps to a Java android.content.Intent.
		/// </summary>
		[Register ("getIntentForButton", "(Landroid/content/Context;ILandroid/os/Bundle;)Landroid/content/Intent;", "GetGetIntentForButton_Landroid_content_Context_ILandroid_os_Bundle_Handler:Com.Solnero.Sdk.Service.Modules.Push.INotificationClientCreatorInvoker, Android-SDK")]
		global::Android.Content.Intent GetIntentForButton (global::Android.Content.Context p0, int p1, global::Android.OS.Bundle p2);

		/// <summary>
		/// Supplies the icon directly as a Bitmap, whereas getLargeIconUrl below returns only a URL
		/// string.
		/// </summary>
		[Register ("getLargeIcon", "(Landroid/content/Context;Landroid/os/Bundle;)Landroid/graphics/Bitmap;", "GetGetLargeIcon_Landroid_content_Context_Landroid_os_Bundle_Handler:Com.Solnero.Sdk.Service.Modules.Push.INotificationClientCreatorInvoker, Android-SDK")]
		global::Android.Graphics.Bitmap GetLargeIcon (global::Android.Content.Context p0, global::Android.OS.Bundle p1);

		[Register ("getLargeIconUrl", "(Landroid/content/Context;Landroid/os/Bundle;)Ljava/lang/String;", "GetGetLargeIconUrl_Landroid_content_Context_Landroid_os_Bundle_Handler:Com.Solnero.Sdk.Service.Modules.Push.INotificationClientCreatorInvoker, Android-SDK")]
		string GetLargeIconUrl (global::Android.Content.Context p0, global::Android.OS.Bundle p1);

		/// <summary>
		/// Shares the Context and Bundle shape of getIntentForButton but takes no button index.
		/// </summary>
		[Register ("getMainIntent", "(Landroid/content/Context;Landroid/os/Bundle;)Landroid/content/Intent;", "GetGetMainIntent_Landroid_content_Context_Landroid_os_Bundle_Handler:Com.Solnero.Sdk.Service.Modules.Push.INotificationClientCreatorInvoker, Android-SDK")]
		global::Android.Content.Intent GetMainIntent (global::Android.Content.Context p0, global::Android.OS.Bundle p1);

		/// <summary>
		/// Receives an already built Notification plus the Bundle and returns a Notification, so an
		/// implementation can hand back the given one unchanged or a replacement.
		/// </summary>
		[Register ("getNotification", "(Landroid/content/Context;Landroid/app/Notification;Landroid/os/Bundle;)Landroid/app/Notification;", "GetGetNotification_Landroid_content_Context_Landroid_app_Notification_Landroid_os_Bundle_Handler:Com.Solnero.Sdk.Service.Modules.Push.INotificationClientCreatorInvoker, Android-SDK")]
		global::Android.App.Notification GetNotification (global::Android.Content.Context p0, global::Android.App.Notification p1, global::Android.OS.Bundle p2);

	}
}
