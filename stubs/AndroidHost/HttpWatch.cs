// Stand-in part of the phone: counts the app's HTTP requests in flight, so the host waits for answers before it reads the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace AndroidHost
{
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int _started;
        static int _inFlight;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Start()
        {
            if (Interlocked.Exchange(ref _started, 1) == 0)
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.Request")
                Interlocked.Increment(ref _inFlight);
            else if (value.Key == "System.Net.Http.Response")
                Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
