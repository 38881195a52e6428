// Stand-in for Android.Runtime.JavaDictionary<K, V>: a java.util.HashMap marshalled to and from a .NET dictionary.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public sealed class JavaDictionary<K, V>
    {
        public static IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            // A copy in this stub; Mono.Android wraps the live Java map.
            Dictionary<K, V> pairs = JavaSide.MapPairs<K, V>(handle);
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JNIEnv.DeleteLocalRef(handle);
            return pairs;
        }

        public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary) => JavaSide.NewMap(dictionary);
    }
}
