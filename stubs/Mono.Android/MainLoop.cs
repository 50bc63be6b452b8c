// Plain stand-in of the Android main thread (the UI looper) used by the Xamarin.Forms Android
// platform stand-in: one dedicated thread runs posted actions in order, with a
// SynchronizationContext so awaits in app code come back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainLoop
    {
        static readonly object Gate = new object();
        static readonly Queue<Action> Queue = new Queue<Action>();
        static readonly Thread LoopThread;
        static bool running;
        static int httpInFlight;
        // Counts posted actions and HTTP requests, so activity between two looks is not missed.
        static long activity;

        static MainLoop()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            LoopThread = new Thread(Run) { IsBackground = true, Name = "main" };
            LoopThread.Start();
        }

        public static bool IsMainThread => Thread.CurrentThread == LoopThread;

        public static int HttpRequestsInFlight => Volatile.Read(ref httpInFlight);

        public static void Post(Action action)
        {
            Interlocked.Increment(ref activity);
            lock (Gate)
            {
                Queue.Enqueue(action);
                Monitor.PulseAll(Gate);
            }
        }

        public static void Invoke(Action action) => Invoke<object>(() =>
        {
            action();
            return null;
        });

        // Runs on the main thread and waits; an exception is rethrown to the caller.
        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                return func();
            }
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        // Waits until the main thread has nothing queued, no thread-pool work runs or waits and no
        // HTTP request is open, for the quiet time on end. False when max passes first.
        public static bool WaitForIdle(TimeSpan quiet, TimeSpan max)
        {
            if (IsMainThread)
            {
                throw new InvalidOperationException("WaitForIdle would block the main thread it waits for");
            }
            var clock = Stopwatch.StartNew();
            TimeSpan? quietSince = null;
            long seen = -1;
            while (clock.Elapsed < max)
            {
                var now = Interlocked.Read(ref activity);
                if (!IsIdleNow() || now != seen)
                {
                    quietSince = null;
                    seen = now;
                }
                else if (quietSince == null)
                {
                    quietSince = clock.Elapsed;
                }
                else if (clock.Elapsed - quietSince.Value >= quiet)
                {
                    return true;
                }
                Thread.Sleep(5);
            }
            return false;
        }

        static bool IsIdleNow()
        {
            lock (Gate)
            {
                if (Queue.Count > 0 || running)
                {
                    return false;
                }
            }
            if (HttpRequestsInFlight > 0 || ThreadPool.PendingWorkItemCount > 0)
            {
                return false;
            }
            ThreadPool.GetAvailableThreads(out var available, out _);
            ThreadPool.GetMaxThreads(out var max, out _);
            return max - available <= (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        static void Run()
        {
            var context = new LoopSynchronizationContext();
            while (true)
            {
                Action action;
                lock (Gate)
                {
                    running = false;
                    while (Queue.Count == 0)
                    {
                        Monitor.Wait(Gate);
                    }
                    action = Queue.Dequeue();
                    running = true;
                }
                SynchronizationContext.SetSynchronizationContext(context);
                try
                {
                    // Unlike Android, where an exception escaping the main thread ends the
                    // process, an exception logged here leaves the loop running the next action.
                    action();
                }
                catch (Exception e)
                {
                    // An app crash stays visible, and the loop goes on.
                    Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
                }
            }
        }

        sealed class LoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        // Counts open HttpClient requests through the runtime's own diagnostic events.
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, (name, request, context) => true);
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref activity);
                    Interlocked.Increment(ref httpInFlight);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref httpInFlight);
                }
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
