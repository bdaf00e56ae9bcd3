// Part of the device stand-in: background work the device runs for the app (an IntentService's
// OnHandleIntent, a push message's delivery) on a worker thread, counted until it ends, async
// continuations included, so the screen knows when the app is idle.
using System;
using System.Threading;

namespace Android.StandIn
{
    internal sealed class Services : SynchronizationContext
    {
        private static int running;

        /// <summary>How many service jobs (and their async continuations) are still running.</summary>
        public static int Running
        {
            get { return Volatile.Read(ref running); }
        }

        public static void Start(Action work)
        {
            var context = new Services();
            context.OperationStarted();
            new Thread(() => context.Run(work)) { IsBackground = true, Name = "service" }.Start();
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref running);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref running);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            OperationStarted();
            ThreadPool.QueueUserWorkItem(_ => Run(() => d(state)));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        private void Run(Action work)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                work();
            }
            catch (Exception e)
            {
                Screen.ReportCrash(e);
            }
            finally
            {
                SetSynchronizationContext(previous);
                OperationCompleted();
            }
        }
    }
}
