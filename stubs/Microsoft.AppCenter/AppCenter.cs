// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes): takes any app secret and keeps the tracked errors in memory instead of sending them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static Type[] _services = Array.Empty<Type>();

        public static string UserId { get; private set; }

        /// <summary>Any app secret is taken.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
            _services = _services.Union(services).ToArray();
        }

        public static void SetUserId(string userId) => UserId = userId;

        internal static bool IsStarted(Type service) => _services.Contains(service);
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public enum UserConfirmation
    {
        DontSend,
        Send
    }

    public class ErrorReport
    {
    }

    public class ErrorAttachmentLog
    {
        public string FileName { get; private set; }
        public string Text { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) =>
            new ErrorAttachmentLog { Text = text, FileName = fileName };
    }

    /// <summary>An error tracked while Crashes was started, with the user id and properties of that moment.</summary>
    public class TrackedError
    {
        public Exception Exception { get; internal set; }
        public IDictionary<string, string> Properties { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class Crashes
    {
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

        public static ConcurrentQueue<TrackedError> TrackedErrors { get; } = new ConcurrentQueue<TrackedError>();

        public static UserConfirmation? LastUserConfirmation { get; private set; }

        /// <summary>Kept only once AppCenter.Start has started Crashes, as the service drops them before.</summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Crashes)))
                return;
            TrackedErrors.Enqueue(new TrackedError
            {
                Exception = exception,
                Properties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties),
                UserId = AppCenter.UserId
            });
        }

        public static void NotifyUserConfirmation(UserConfirmation userConfirmation) => LastUserConfirmation = userConfirmation;
    }
}
