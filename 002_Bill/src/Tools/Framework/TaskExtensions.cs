/*
 * Lets a task run without being awaited, while still routing its failure to an optional handler.
 */
using System;
using System.Threading.Tasks;

namespace Bill.Tools.Framework
{
    public static class TaskExtensions
    {
        #region TitledFireAndForget

        public static async void FireAndForget(this Task task, Action<Exception> exceptionHandlerAction = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                // With no handler the exception is swallowed, and the handler may run off the UI
                // thread.
                exceptionHandlerAction?.Invoke(ex);
            }
        }

        #endregion
    }
}
