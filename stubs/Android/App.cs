// Stand-in for Mono.Android's Android.App and Android.OS, and for the device that runs an app: one main thread
// (Looper) runs posted work in order; ActivityThread starts activities, records the intents the app starts and
// plays the user's and the sensors' part (back key, turning the device).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    /// <summary>The application's own context, the one Application.Context gives.</summary>
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>The back key: an activity that doesn't handle it finishes.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            IsFinishing = true;
        }

        internal void PerformCreate(Intent intent)
        {
            Intent = intent;
            OnCreate(null);
        }
    }

    /// <summary>The device: starts activities on its main thread and records what the app asks of the system.</summary>
    public static class ActivityThread
    {
        /// <summary>Intents given to Context.StartActivity, in order.</summary>
        public static List<Intent> StartedActivities { get; } = new List<Intent>();

        /// <summary>Intents given to Context.SendBroadcast, in order.</summary>
        public static List<Intent> Broadcasts { get; } = new List<Intent>();

        /// <summary>Exceptions that escaped work on the main thread (an app crash on a device).</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();

        /// <summary>
        /// Starts the activity marked MainLauncher in the assembly, as the home screen does, in the app's data folder
        /// on external storage; the sensors of an activity started before are let go, as its process would be.
        /// </summary>
        public static Activity Launch(Assembly assembly)
        {
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(
                Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android", "data", assembly.GetName().Name)).FullName);
            Run(() => Android.Views.OrientationEventListener.Enabled.Clear());
            var type = assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return Run(() => Start(type, new Intent("android.intent.action.MAIN")));
        }

        internal static Activity Start(Type type, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            activity.PerformCreate(intent);
            return activity;
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public static T Run<T>(Func<T> function)
        {
            var looper = Android.OS.Looper.MainLooper;
            if (looper.IsCurrentThread)
                return function();
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public static void Run(Action action)
        {
            Run(() =>
            {
                action();
                return 0;
            });
        }

        /// <summary>Checks the condition on the main thread until it holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (!Run(condition))
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Waits until the main thread has had nothing to do for the given time.</summary>
        public static void WaitIdle(int quietMilliseconds = 300)
        {
            while (!Android.OS.Looper.MainLooper.IsIdleFor(quietMilliseconds))
                Thread.Sleep(20);
        }

        /// <summary>The orientation sensor reports the device turned to the given degrees.</summary>
        public static void TurnDevice(int degrees)
        {
            Run(() =>
            {
                foreach (var listener in Android.Views.OrientationEventListener.Enabled.ToArray())
                    listener.OnOrientationChanged(degrees);
            });
        }

        internal static void Crash(Exception e)
        {
            Crashes.Add(e);
            Console.WriteLine("E/AndroidRuntime: FATAL EXCEPTION: main " + e);
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    /// <summary>External storage is a folder under the user's home.</summary>
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "sdcard"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Directory.CreateDirectory(Path.Combine(ExternalStorageDirectory.AbsolutePath, type)).FullName);
        }
    }

    /// <summary>The main thread: one queue of work, run in order; async code on it continues on it.</summary>
    public sealed class Looper
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _pending;
        private long _lastWork = DateTime.UtcNow.Ticks;

        private Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static Looper MainLooper { get; } = new Looper();

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        public void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(action);
        }

        internal bool IsIdleFor(int milliseconds)
        {
            return Volatile.Read(ref _pending) == 0 &&
                   DateTime.UtcNow.Ticks - Interlocked.Read(ref _lastWork) >= TimeSpan.TicksPerMillisecond * milliseconds;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Android.App.ActivityThread.Crash(e);
                }
                Interlocked.Exchange(ref _lastWork, DateTime.UtcNow.Ticks);
                Interlocked.Decrement(ref _pending);
            }
        }

        private sealed class MainContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public MainContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Android.App.ActivityThread.Run(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
