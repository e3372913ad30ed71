// Stand-in for Mono.Android's Android.Content.Context: the app's private files folder.
// The folder is APP_DATA_DIR when set, else a folder named after the app under the user's local data.
using System;
using System.IO;
using System.Reflection;

namespace Android.Content
{
    public class Context
    {
        static Java.IO.File filesDir;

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
    }
}
