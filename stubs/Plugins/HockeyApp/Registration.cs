// Plain stand-in for HockeyApp's Android registration: the crash and metrics managers remember the app id they were
// registered with; nothing is sent.
namespace HockeyApp.Android
{
    public static class CrashManager
    {
        public static string AppId { get; private set; }

        public static void Register(global::Android.Content.Context context, string appId)
        {
            AppId = appId;
        }
    }
}

namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        public static string AppId { get; private set; }

        public static void Register(global::Android.App.Application application, string appId)
        {
            AppId = appId;
        }
    }
}
