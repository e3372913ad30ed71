// Stand-in for Mono.Android's Android.OS.Looper and Handler: the app's main thread, a thread of its own that runs the
// posted work in order. Awaits on it continue on it, as on Android's UI thread. A step that throws is the app's crash:
// it is written to standard error as Android's log does and handed to whoever watches the main thread (the launcher).
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public sealed class Looper
    {
        static readonly Lazy<Looper> mainLooper = new Lazy<Looper>(() => new Looper());
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;

        Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper
        {
            get { return mainLooper.Value; }
        }

        internal event Action<Exception> Crashed;

        public static Looper MyLooper()
        {
            return mainLooper.IsValueCreated && Thread.CurrentThread == mainLooper.Value.thread ? mainLooper.Value : null;
        }

        internal void Post(Action action)
        {
            queue.Add(action);
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("FATAL EXCEPTION: main" + Environment.NewLine + e);
                    Crashed?.Invoke(e);
                }
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (MyLooper() == looper)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => looper.Post(action));
            return true;
        }
    }
}
