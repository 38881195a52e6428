// Stand-in extra (no Android counterpart): what the Android stand-in did that a user would see (intents started, brightness, status bar), for the host to show.
using System;

namespace Android.Runtime
{
    public static class DeviceRecorder
    {
        public static event Action<string> Recorded;

        public static void Record(string what) => Recorded?.Invoke(what);
    }
}
