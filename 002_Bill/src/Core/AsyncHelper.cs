/*
 * Installs a private SynchronizationContext on the calling thread, posts the delegate to it, and
 * pumps its queue on that same thread until the task ends. Awaits inside the task post their
 * continuations to this queue, so they run on the blocked calling thread instead of waiting for
 * it. The previous context is then restored, and any recorded exception is rethrown with its
 * original stack trace.
 */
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
            var context = new PumpingContext(previous);
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                // Posting instead of calling directly means even the task's synchronous start runs
                // inside Run.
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
                        // Complete is in a finally block, so Run ends whether the task succeeds or
                        // fails.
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

            readonly SynchronizationContext _after;

            public Exception Error;

            public PumpingContext(SynchronizationContext after) => _after = after ?? new SynchronizationContext();

            // Work started inside that goes on after the end (fire-and-forget) continues on the caller's context.
            public override void Post(SendOrPostCallback d, object state)
            {
                // The lock keeps an Add from racing CompleteAdding, after which Add would throw.
                lock (_queue)
                {
                    if (!_queue.IsAddingCompleted)
                    {
                        _queue.Add((d, state));
                        return;
                    }
                }
                _after.Post(d, state);
            }

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Complete()
            {
                lock (_queue)
                    _queue.CompleteAdding();
            }

            public void Run()
            {
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                {
                    // Once Error is set, later exceptions from callbacks are swallowed so the
                    // recorded one is what RunSync throws; before that, an exception leaves Run
                    // and RunSync.
                    try
                    {
                        callback(state);
                    }
                    catch (Exception) when (Error != null)
                    {
                    }
                }
            }

            /// <summary>
            /// Copies share this same queue, so work captured through a copy still runs in this
            /// pump.
            /// </summary>
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
