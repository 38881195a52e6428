/*
 * Sink for log messages, taking one string per call.
 */
namespace Bill.Services.Abstract
{
    public interface ILoggingRelease
    {
        void Log(string message);
    }
}
