// Stand-in for Android.OS.Process: the app's process; killing it ends the app at once (the host drops its activities).
using System;
using Android.Runtime;

namespace Android.OS
{
    public partial class Process
    {
        /// <summary>Stand-in extra: raised when the app kills its own process, for the host to drop what ran in it.</summary>
        public static event Action Killed;

        public static int MyPid() => Environment.ProcessId;

        public static void KillProcess(int pid)
        {
            DeviceRecorder.Record("process killed");
            Killed?.Invoke();
        }
    }
}
