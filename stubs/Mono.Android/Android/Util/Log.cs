// Stand-in for Android.Util.Log: the device log (logcat), written to the host's standard error.
using System;

namespace Android.Util
{
    public partial class Log
    {
        public static int Info(string tag, string msg) => Write('I', tag, msg);

        static int Write(char priority, string tag, string msg)
        {
            Console.Error.WriteLine(priority + "/" + tag + ": " + msg);
            return msg?.Length ?? 0;
        }
    }
}
