/*
 * Supplies threads backed by Java.Lang.Thread: the factory wraps an action in a DroidThread that
 * can be started and joined, and it reports the current Java thread's id and sleeps that thread.
 */
using System;
using System.Linq;
using Java.Lang;
using DevExpress.Mobile.Core;

namespace DevExpress.Mobile.Core.Internal {
    public class DroidThreadFactoryService : IThreadFactoryService {
        public IThread CreateThread(Action action) {
            return new DroidThread(action);
        }

        public int GetCurrentThreadId() {
            // The Java id is a long; in an unchecked context the cast keeps only its low 32 bits.
            return (int)Java.Lang.Thread.CurrentThread().Id;
        }

        public void Sleep(int milliseconds) {
            Java.Lang.Thread.Sleep(milliseconds);
        }
    }
    public class DroidThread : IThread {
        readonly Java.Lang.Thread thread;
        public DroidThread(Action action) {
            this.thread = new Java.Lang.Thread(action);
        }
        public void Start() {
            thread.Start();
        }
        public void Join() {
            thread.Join();
        }
    }
}
