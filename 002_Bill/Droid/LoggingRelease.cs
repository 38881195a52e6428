using Android.Util;
using Bill.Services.Abstract;

namespace Bill.Droid
{
    /// <summary>Writes to the device log, in release builds too.</summary>
    public class LoggingRelease : ILoggingRelease
    {
        public void Log(string message) => Android.Util.Log.Info("Bill", message);
    }
}
