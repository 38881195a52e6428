// Stand-in for Android.OS.Looper: the message loop of a thread (the main thread's is run by the host).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public partial class Looper
    {
        static Looper _mainLooper;
        [ThreadStatic] static Looper _myLooper;

        readonly SortedDictionary<(long Due, long Seq), Action> _queue = new SortedDictionary<(long Due, long Seq), Action>();
        readonly Thread _thread = Thread.CurrentThread;
        long _seq;
        bool _quit;
        int _running;

        /// <summary>Stand-in extra: when the loop last ran a message or got one due now (UTC ticks).</summary>
        public long LastActivityTicks { get; private set; } = DateTime.UtcNow.Ticks;

        /// <summary>Stand-in extra: what the loop does with an exception thrown by a message (default: rethrow, as a crash).</summary>
        public Action<Exception> UncaughtException { get; set; }

        public static Looper MainLooper => _mainLooper;

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        public static Looper MyLooper() => _myLooper;

        public static void Prepare()
        {
            // Android throws a Java RuntimeException here and in Loop, while this stub throws
            // InvalidOperationException.
            if (_myLooper != null)
                throw new InvalidOperationException("Only one Looper may be created per thread");
            _myLooper = new Looper();
        }

        public static void PrepareMainLooper()
        {
            // This stub does not refuse a second call from another thread, unlike Android; that
            // call just replaces MainLooper.
            Prepare();
            _mainLooper = _myLooper;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(_mainLooper));
        }

        public static void Loop()
        {
            Looper me = _myLooper ?? throw new InvalidOperationException("No Looper; Looper.Prepare() wasn't called on this thread.");
            Action next;
            while ((next = me.Next()) != null)
            {
                try
                {
                    next();
                }
                catch (Exception e) when (me.UncaughtException != null)
                {
                    me.UncaughtException(e);
                }
                finally
                {
                    Interlocked.Decrement(ref me._running);
                    me.LastActivityTicks = DateTime.UtcNow.Ticks;
                }
            }
            // Android keeps a thread's looper after loop returns, but here both it and MainLooper
            // are cleared, so MyLooper gives null and Prepare can run again on this thread.
            Interlocked.CompareExchange(ref _mainLooper, null, me);
            _myLooper = null;
        }

        public void Quit()
        {
            lock (_queue)
            {
                _quit = true;
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>Stand-in extra: true when no message runs or is due now and none ran for <paramref name="quiet"/>.</summary>
        public bool IsIdle(TimeSpan quiet)
        {
            lock (_queue)
            {
                long now = DateTime.UtcNow.Ticks;
                if (_running > 0 || (_queue.Count > 0 && FirstDue() <= now))
                    return false;
                return now - LastActivityTicks >= quiet.Ticks;
            }
        }

        internal bool Enqueue(Action action, long delayMillis)
        {
            lock (_queue)
            {
                if (_quit)
                    return false;
                long now = DateTime.UtcNow.Ticks;
                // Due times use wall-clock UtcNow ticks, not Android's uptime clock, so changing
                // the system clock shifts pending delays.
                _queue.Add((now + Math.Max(0, delayMillis) * TimeSpan.TicksPerMillisecond, _seq++), action);
                if (delayMillis <= 0)
                    LastActivityTicks = now;
                Monitor.PulseAll(_queue);
                return true;
            }
        }

        long FirstDue()
        {
            foreach (var key in _queue.Keys)
                return key.Due;
            return long.MaxValue;
        }

        Action Next()
        {
            lock (_queue)
            {
                while (true)
                {
                    if (_quit)
                        return null;
                    long wait = FirstDue() - DateTime.UtcNow.Ticks;
                    if (_queue.Count > 0 && wait <= 0)
                    {
                        var first = default((long, long));
                        foreach (var key in _queue.Keys) { first = key; break; }
                        Action action = _queue[first];
                        _queue.Remove(first);
                        Interlocked.Increment(ref _running);
                        return action;
                    }
                    if (_queue.Count == 0)
                        Monitor.Wait(_queue);
                    else
                        Monitor.Wait(_queue, TimeSpan.FromTicks(Math.Min(wait, TimeSpan.TicksPerSecond)));
                }
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper) => _looper = looper;

            public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state), 0);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    _looper.Enqueue(() => { try { d(state); } finally { done.Set(); } }, 0);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
