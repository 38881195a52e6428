// Stand-in for Java.Lang.Object: the managed peer of a Java object; its Handle is the JNI reference the Java side (JavaSide) resolves.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject
    {
        readonly bool _madeInDotNet;
        IntPtr _handle;

        /// <summary>An object made on the .NET side: its Java side is made when it is first handed to Java.</summary>
        public Object()
        {
            _madeInDotNet = true;
        }

        /// <summary>A wrapper of an existing Java object (or, with IntPtr.Zero, a bound object about to make its own).</summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                if (_handle == IntPtr.Zero && _madeInDotNet)
                    _handle = JavaSide.NewPeer(this);
                return _handle;
            }
        }

        protected virtual IntPtr ThresholdClass => JNIEnv.FindClass("java/lang/Object");

        protected virtual Type ThresholdType => typeof(Object);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) => _handle = JavaSide.Adopt(this, value, transfer);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            JavaSide.Release(this, _handle);
            _handle = IntPtr.Zero;
        }

        /// <summary>A Java string's text (what Java's toString gives); any other object's .NET name.</summary>
        public override string ToString() => JavaSide.TextOf(_handle) ?? base.ToString();

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T>(handle, transfer);

        /// <summary>The managed peer of a Java object: the one it has, else a new wrapper (an interface's invoker, an abstract class's Invoker).</summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => (T)JavaSide.GetPeer(handle, transfer, typeof(T));
    }
}
