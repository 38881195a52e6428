/*
 * Writes tagged messages to the debug output, e.g. "[VelraDor:Pin] done".
 */
using System.Diagnostics;

namespace VelraDor.Utils
{
    public static class SdkLog
    {
        public static void Log(string msg, string tag)
        {
            Debug.WriteLine($"[VelraDor:{tag}] {msg}");
        }
    }
}
