using System;
using System.Diagnostics;

namespace Bill.Core
{
    /// <summary>
    /// Application log: each line goes to the debug output and the console, unless logging is
    /// disabled (the payment screens turn it off while they are shown).
    /// </summary>
    public static class Logger
    {
        public static bool IsLoggingDisabled { get; set; }

        public static void WriteLog(string message)
        {
            if (IsLoggingDisabled)
                return;

            var line = $"{DateTime.Now:HH:mm:ss.fff} [{Environment.CurrentManagedThreadId}] {message}";
            Debug.WriteLine(line);
            Console.WriteLine(line);
        }

        public static void WriteLog(Exception exception)
        {
            WriteLog(exception?.ToString());
        }
    }
}
