// Stand-in for Mono.Android's Android.Content.Context: the app's private files folder, its resources (the screen),
// the system services (power) and the starting of other apps' screens.
// The folder is APP_DATA_DIR when set, else a folder named after the app under the user's local data.
// No other app is on this machine: an intent started here is written to standard output and kept in StartedIntents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        static Java.IO.File filesDir;
        static readonly Resources resources = new Resources();

        public static readonly List<Intent> StartedIntents = new List<Intent>();
        public const string PowerService = "power";

        public virtual Java.IO.File FilesDir
        {
            get
            {
                if (filesDir == null)
                {
                    string dir = Environment.GetEnvironmentVariable("APP_DATA_DIR");
                    if (string.IsNullOrEmpty(dir))
                        dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                            (Assembly.GetEntryAssembly()?.GetName().Name ?? "App"));
                    Directory.CreateDirectory(dir);
                    filesDir = new Java.IO.File(dir);
                }
                return filesDir;
            }
        }

        public virtual Resources Resources
        {
            get { return resources; }
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return name == PowerService ? new OS.PowerManager() : null;
        }

        public virtual void StartActivity(Intent intent)
        {
            lock (StartedIntents)
                StartedIntents.Add(intent);
            Console.WriteLine("start activity: " + intent);
        }
    }
}
