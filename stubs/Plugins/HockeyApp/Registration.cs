// Plain stand-in for HockeyApp's Android registration of the crash and metrics managers; nothing is sent.
namespace HockeyApp.Android
{
    public static class CrashManager
    {
        public static void Register(global::Android.Content.Context context, string appId)
        {
        }
    }
}

namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        public static void Register(global::Android.App.Application application, string appId)
        {
        }
    }
}
