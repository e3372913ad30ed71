// Stand-in for Mono.Android's Android.OS.Build: the device's Android version.
namespace Android.OS
{
    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.P;
        }
    }

    public enum BuildVersionCodes
    {
        JellyBean = 16,
        P = 28
    }
}
