// Stand-in for Android.Runtime.JavaArray<T>: a Java array marshalled to and from a .NET list.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public sealed class JavaArray<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            List<T> elements = JavaSide.ArrayElements<T>(handle);
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JNIEnv.DeleteLocalRef(handle);
            return elements;
        }

        public static IntPtr ToLocalJniHandle(IList<T> value) => JavaSide.NewArray(value);
    }
}
