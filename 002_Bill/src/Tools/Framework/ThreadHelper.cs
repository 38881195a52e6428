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
        /// Off the UI thread the action is queued to it. On the UI thread it runs at once, unless
        /// <paramref name="runNowOnUIThread"/> is false: then it is queued too.
        /// </summary>
        public static void InvokeOnUIThread(Action action, bool runNowOnUIThread = true)
        {
            if (IsOnUIThread && runNowOnUIThread)
                action();
            else
                Device.BeginInvokeOnMainThread(action);
        }

        public static void InvokeOnUIThread(Func<Task> action, bool runNowOnUIThread = true)
        {
            InvokeOnUIThread(() => { Run(action); }, runNowOnUIThread);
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
