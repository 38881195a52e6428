// Stand-in for Android.Runtime.JNINativeWrapper: hands out the delegate Java calls a managed method through.
using System;

namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg) => dlg ?? throw new ArgumentNullException(nameof(dlg));
    }
}
