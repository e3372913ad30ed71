// Stand-in for Plugin.Settings (Xam.Plugins.Settings): the app's key-value settings, kept as JSON
// in Settings.json in the app's files folder (Context.FilesDir).
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static ISettings current;

        public static ISettings Current
        {
            get { return current ?? (current = new FileSettings()); }
        }
    }

    class FileSettings : ISettings
    {
        /// <summary>
        /// Values live in a JSON file in this stub, whereas the real plugin on Android keeps them
        /// in SharedPreferences.
        /// </summary>
        readonly string path = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Settings.json");
        Dictionary<string, string> values;

        Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return values;
            }
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (this)
            {
                string text;
                if (!Values.TryGetValue(key, out text) || text == null)
                    return defaultValue;
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (this)
            {
                Values[key] = value == null ? null : TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);
                File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
                return true;
            }
        }
    }
}
