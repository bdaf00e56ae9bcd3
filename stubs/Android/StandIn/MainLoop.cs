// Part of the device stand-in: the app's main (UI) thread, pumping a queue, with a
// SynchronizationContext so that async continuations of UI code come back to it, as on a device.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.StandIn
{
    internal sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly CancellationTokenSource stopping = new CancellationTokenSource();
        private readonly Thread thread;
        private int pending;
        private int operations;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>Runs on the main thread each time its queue runs empty (the stand-in's "frame").</summary>
        public Action Drained { get; set; }

        /// <summary>Gets what the main thread could not handle: on a device, the app crashes.</summary>
        public Action<Exception> Crashed { get; set; }

        public bool IsMainThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        public bool IsIdle
        {
            get { return Volatile.Read(ref pending) == 0; }
        }

        /// <summary>The async void methods started on the main thread that have not ended yet.</summary>
        public int Operations
        {
            get { return Volatile.Read(ref operations); }
        }

        public bool IsStopped
        {
            get { return stopping.IsCancellationRequested; }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Enqueue(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
            }
            else
            {
                Invoke(() => d(state), Timeout.InfiniteTimeSpan);
            }
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public void Enqueue(Action action)
        {
            Interlocked.Increment(ref pending);
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref pending);
            }
        }

        /// <summary>Runs the action on the main thread and waits for it; false if it did not end in time or the loop stopped.</summary>
        public bool Invoke(Action action, TimeSpan timeout)
        {
            if (IsMainThread)
            {
                action();
                return true;
            }
            var done = new ManualResetEventSlim();
            Exception error = null;
            Enqueue(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            });
            try
            {
                if (!done.Wait(timeout, stopping.Token))
                {
                    return false;
                }
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return true;
        }

        /// <summary>Stops the main thread: what is queued is dropped, as when the process dies.</summary>
        public void Stop()
        {
            stopping.Cancel();
            queue.CompleteAdding();
            if (!IsMainThread)
            {
                thread.Join(TimeSpan.FromSeconds(5));
            }
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                if (!IsStopped)
                {
                    Handle(action);
                }
                if (queue.Count == 0 && !IsStopped && Drained != null)
                {
                    Handle(Drained);
                }
                Interlocked.Decrement(ref pending);
            }
        }

        private void Handle(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (!Android.Runtime.AndroidEnvironment.Raise(e))
                {
                    Crashed?.Invoke(e);
                }
            }
        }
    }
}
