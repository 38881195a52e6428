// Stand-in for Android.Content.PM.ApplicationInfoFlags.
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum ApplicationInfoFlags
    {
        System = 0x1,
        Debuggable = 0x2,
    }
}
