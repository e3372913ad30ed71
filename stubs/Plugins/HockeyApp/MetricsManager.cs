// Plain stand-in for the HockeyApp crash and metrics service: custom events are written to the
// trace output instead of being sent.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace HockeyApp
{
    public static class MetricsManager
    {
        public static void TrackEvent(string eventName, Dictionary<string, string> properties, Dictionary<string, double> measurements)
        {
            Trace.WriteLine(eventName + ": " + string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value)));
        }
    }
}
