/*
 * Binds a Java annotation type Tag, which extends Java's Annotation interface and has one string
 * element, name().
 */
using System;
using Android.Runtime;

namespace Com.Solnero.Sdk
{
	[Register ("com/solnero/sdk/Tag", "", "Com.Solnero.Sdk.ITagInvoker")]
	public interface ITag : global::Java.Lang.Annotation.IAnnotation, IJavaObject
	{
		[Register ("name", "()Ljava/lang/String;", "GetNameHandler:Com.Solnero.Sdk.ITagInvoker, Android-SDK")]
		string Name ();
	}
}
