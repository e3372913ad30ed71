// Stand-in for Mono.Android's Android.Content.Intent: an action, with the data and type it acts on and its extras.
using System.Collections.Generic;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        /// <summary>
        /// Only string extras are kept here; Android's Intent also takes other value types through
        /// its PutExtra overloads.
        /// </summary>
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras.TryGetValue(name, out string value) ? value : null;
        }

        public override string ToString()
        {
            return "Intent { act=" + Action + (Data != null ? " dat=" + Data : "") + (Type != null ? " typ=" + Type : "") + " }";
        }
    }
}
