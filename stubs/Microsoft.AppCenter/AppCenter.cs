// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes): takes any app secret and sends nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>Any app secret is taken.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }

        public static void SetUserId(string userId)
        {
        }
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

    public class Crashes
    {
        /// <summary>
        /// This stub never makes a crash report, so it never calls this callback, whereas App
        /// Center calls it for each crash report it sends.
        /// </summary>
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
        }

        public static void NotifyUserConfirmation(UserConfirmation userConfirmation)
        {
        }
    }
}
