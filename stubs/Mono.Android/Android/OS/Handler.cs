// Stand-in for Android.OS.Handler: posts work to a Looper's queue.
using System;

namespace Android.OS
{
    public partial class Handler
    {
        public Handler() : this(Looper.MyLooper())
        {
        }

        public Handler(Looper looper)
        {
            // This stub throws InvalidOperationException where Android throws a Java
            // RuntimeException.
            Looper = looper ?? throw new InvalidOperationException("Can't create handler inside thread that has not called Looper.Prepare()");
        }

        public Looper Looper { get; }

        public bool Post(Action action) => Looper.Enqueue(action, 0);

        public bool PostDelayed(Action action, long delayMillis) => Looper.Enqueue(action, delayMillis);
    }
}
