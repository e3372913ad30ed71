// Plain stand-in for Plugin.GoogleAnalytics: the tracker is configured and started as the app
// asks, and nothing is sent anywhere.
using System;

namespace Plugin.GoogleAnalytics
{
    public class GAServiceManager
    {
        public static GAServiceManager Current { get; } = new GAServiceManager();

        public event EventHandler<EventArgs> PayloadSent;
        public event EventHandler<EventArgs> PayloadFailed;
        public event EventHandler<EventArgs> PayloadMalformed;
    }

    public class TrackerConfig
    {
        public string TrackingId { get; set; }
        public string AppId { get; set; }
        public string AppName { get; set; }
        public bool ReportUncaughtExceptions { get; set; }
        public TimeSpan DispatchPeriod { get; set; }
        public bool AnonymizeIp { get; set; }
        public string AppInstallerId { get; set; }
    }

    public class Tracker
    {
        public string UserAgentOverride { get; set; }

        /// <summary>
        /// Empty in this stub, so no screen view is queued or sent, whereas the real tracker
        /// dispatches a screen-view hit.
        /// </summary>
        public void SendView(string screenName)
        {
        }
    }

    public class GoogleAnalytics
    {
        public static GoogleAnalytics Current { get; } = new GoogleAnalytics();

        public TrackerConfig Config { get; } = new TrackerConfig();
        public Tracker Tracker { get; private set; }

        public void InitTracker()
        {
            Tracker = new Tracker();
        }
    }
}
