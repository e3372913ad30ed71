// Stand-in for Mono.Android's Android.Content.ActivityNotFoundException: no installed app takes the intent.
using System;

namespace Android.Content
{
    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
