// Stand-in for Android's main thread (its ActivityThread and Looper): the thread that runs the
// posted work in order, and creates and stops activities.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.App
{
    public sealed class ActivityThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly List<Action> _idleHandlers = new List<Action>();
        readonly CancellationTokenSource _quit = new CancellationTokenSource();

        public ActivityThread(string dataDir)
        {
            DataDir = dataDir;
            CurrentActivityThread = this;
        }

        public static ActivityThread CurrentActivityThread { get; private set; }

        /// <summary>
        /// The app's own folder, where it keeps its saved properties.
        /// </summary>
        public string DataDir { get; }

        public Thread Thread { get; private set; }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        public void Post(Action action)
        {
            _queue.Add(action);
        }

        /// <summary>
        /// Runs after the queue has been emptied, as Android's idle handlers do.
        /// </summary>
        public void AddIdleHandler(Action handler)
        {
            _idleHandlers.Add(handler);
        }

        /// <summary>
        /// Makes the calling thread the main thread and runs the posted work until Quit. An
        /// exception in the work ends the loop, as it ends an app on a phone.
        /// </summary>
        public void Loop()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            while (!_quit.IsCancellationRequested)
            {
                if (!_queue.TryTake(out var action))
                {
                    _idleHandlers.ForEach(handler => handler());
                    try
                    {
                        action = _queue.Take(_quit.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                }
                action();
            }
        }

        public void Quit()
        {
            _quit.Cancel();
        }

        /// <summary>
        /// Creates the activity that the assembly marks MainLauncher and creates it with no saved
        /// state, as a tap on the app's icon does.
        /// </summary>
        public Activity LaunchMainActivity(Assembly apk)
        {
            var type = apk.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.PerformCreate(null);
            return activity;
        }
    }
}
