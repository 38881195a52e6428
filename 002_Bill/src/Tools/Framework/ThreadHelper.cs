using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.Tools.Framework
{
    /// <summary>
    /// Runs work on the UI thread, which is the thread that built the App (Initialize).
    /// </summary>
    public static class ThreadHelper
    {
        static int _uiThreadId = -1;

        public static bool IsOnUIThread => Environment.CurrentManagedThreadId == _uiThreadId;

        public static void Initialize(int uiThreadId)
        {
            _uiThreadId = uiThreadId;
        }

        /// <summary>
        /// Off the UI thread the action is queued to it. On the UI thread it is queued too, unless
        /// <paramref name="async"/> is false: then it runs at once.
        /// </summary>
        public static void InvokeOnUIThread(Action action, bool async = true)
        {
            if (IsOnUIThread && !async)
                action();
            else
                Device.BeginInvokeOnMainThread(action);
        }

        public static void InvokeOnUIThread(Func<Task> action, bool async = true)
        {
            InvokeOnUIThread(() => { Run(action); }, async);
        }

        static async void Run(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception e)
            {
                Core.Logger.WriteLog(e);
            }
        }
    }
}
