using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Bill.Core
{
    /// <summary>
    /// Runs an asynchronous method to its end from synchronous code (the App constructor). The
    /// continuations run on the calling thread, so code that needs that thread does not deadlock.
    /// </summary>
    public static class AsyncHelper
    {
        public static void RunSync(Func<Task> task)
        {
            var previous = SynchronizationContext.Current;
            var context = new PumpingContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                context.Post(async _ =>
                {
                    try
                    {
                        await task();
                    }
                    catch (Exception e)
                    {
                        context.Error = e;
                        throw;
                    }
                    finally
                    {
                        context.Complete();
                    }
                }, null);
                context.Run();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            if (context.Error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(context.Error).Throw();
        }

        class PumpingContext : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();

            public Exception Error;

            public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Complete() => _queue.CompleteAdding();

            public void Run()
            {
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        callback(state);
                    }
                    catch (Exception) when (Error != null)
                    {
                    }
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
