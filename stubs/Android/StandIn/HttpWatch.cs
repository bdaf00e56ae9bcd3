// Part of the device stand-in: counts the app's HTTP requests in flight (through the
// HttpClient's diagnostic events), so the screen knows when the app is idle.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.StandIn
{
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static readonly object Gate = new object();
        private static readonly List<IDisposable> Subscriptions = new List<IDisposable>();
        private static int inFlight;

        public static int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        public static void Install()
        {
            lock (Gate)
            {
                if (Subscriptions.Count == 0)
                {
                    Subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(new HttpWatch()));
                }
            }
        }

        /// <summary>Lets go of the framework's listeners (so that a test's copy of the app can be unloaded).</summary>
        public static void Uninstall()
        {
            lock (Gate)
            {
                Subscriptions.ForEach(s => s.Dispose());
                Subscriptions.Clear();
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                lock (Gate)
                {
                    Subscriptions.Add(listener.Subscribe(this, (name, request, context) => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal)));
                }
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
