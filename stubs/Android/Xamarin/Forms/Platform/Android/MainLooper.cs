// Stands in for Android's main looper: the app's one UI thread, on which posts, timers and animation frames run in turn.
// As on Android, it has a SynchronizationContext that posts here, so an await begun on it resumes on it and the settle
// check sees that work. Where the app blocks it with .Wait()/GetResult(), the work waited on runs off it (Task.Run,
// ConfigureAwait(false), the phone's network), as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Xamarin.Android.Net;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainLooper
    {
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly List<(DateTime Due, Action Action)> delayed = new List<(DateTime, Action)>();
        static readonly Thread thread = Start();
        static bool busy;

        public static bool IsMainThread => Thread.CurrentThread == thread;

        public static void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        public static void PostDelayed(Action action, TimeSpan delay)
        {
            lock (gate)
            {
                delayed.Add((DateTime.UtcNow + delay, action));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it; its exception is thrown here.
        /// </summary>
        public static void Run(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            RunAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Starts the function on the main thread; the task ends when the function's task does.
        /// </summary>
        public static Task RunAsync(Func<Task> function)
        {
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try
                {
                    await function();
                    done.SetResult();
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task;
        }

        /// <summary>
        /// Waits until nothing is queued or running here, no request is on the network and no timer is due within
        /// half a second, steadily for 200 ms. False when the timeout comes first.
        /// </summary>
        public static bool WaitIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            var quietSince = DateTime.MaxValue;
            while (DateTime.UtcNow < end)
            {
                var now = DateTime.UtcNow;
                bool idle;
                lock (gate)
                {
                    idle = !busy && queue.Count == 0 && Volatile.Read(ref AndroidClientHandler.Pending) == 0 && !delayed.Any(d => d.Due < now.AddMilliseconds(500));
                }
                quietSince = idle ? (quietSince == DateTime.MaxValue ? now : quietSince) : DateTime.MaxValue;
                if (now - quietSince >= TimeSpan.FromMilliseconds(200))
                {
                    return true;
                }
                Thread.Sleep(20);
            }
            return false;
        }

        static Thread Start()
        {
            var loop = new Thread(Loop) { IsBackground = true, Name = "main" };
            loop.Start();
            return loop;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new SyncContext());
            while (true)
            {
                Action next;
                lock (gate)
                {
                    busy = false;
                    while (queue.Count == 0)
                    {
                        var now = DateTime.UtcNow;
                        foreach (var due in delayed.Where(d => d.Due <= now).OrderBy(d => d.Due).ToList())
                        {
                            delayed.Remove(due);
                            queue.Enqueue(due.Action);
                        }
                        if (queue.Count == 0)
                        {
                            Monitor.Wait(gate, delayed.Count == 0 ? Timeout.InfiniteTimeSpan : delayed.Min(d => d.Due) - now + TimeSpan.FromMilliseconds(1));
                        }
                    }
                    next = queue.Dequeue();
                    busy = true;
                }
                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    AndroidEnvironment.RaiseThrowable(ex);
                }
            }
        }
    }
}
