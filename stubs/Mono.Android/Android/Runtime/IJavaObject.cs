// Stand-in for Android.Runtime.IJavaObject: a managed object with a Java side, reached through its JNI handle.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}
