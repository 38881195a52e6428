// Stand-in for Android.Content.PM.ApplicationInfoFlags.
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum ApplicationInfoFlags
    {
        /// <summary>
        /// Only Debuggable is declared here; Android's enum has many more flags.
        /// </summary>
        Debuggable = 0x2,
    }
}
