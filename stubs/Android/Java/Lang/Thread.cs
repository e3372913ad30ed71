// Stand-in for Mono.Android's Java.Lang.Thread: a thread of this process (a System.Threading.Thread) running an action.
using System;

namespace Java.Lang
{
    public class Thread : Object
    {
        [ThreadStatic]
        static Thread current;
        readonly System.Threading.Thread thread;

        public Thread(Action runnable)
        {
            thread = new System.Threading.Thread(() =>
            {
                current = this;
                runnable();
            });
            // Id is the managed thread's id, not the Java thread id that Android would give.
            Id = thread.ManagedThreadId;
        }

        Thread(System.Threading.Thread thread)
        {
            this.thread = thread;
            Id = thread.ManagedThreadId;
        }

        public long Id { get; }

        public static Thread CurrentThread()
        {
            return current ?? (current = new Thread(System.Threading.Thread.CurrentThread));
        }

        public static void Sleep(long millis)
        {
            System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(millis));
        }

        public void Start()
        {
            thread.Start();
        }

        public void Join()
        {
            thread.Join();
        }
    }
}
