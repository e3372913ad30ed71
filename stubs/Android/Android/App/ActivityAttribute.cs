// Stand-in for Mono.Android's Android.App.ActivityAttribute: the manifest entry of an activity; the launcher starts the
// one with MainLauncher = true.
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public LaunchMode LaunchMode { get; set; }
    }
}
