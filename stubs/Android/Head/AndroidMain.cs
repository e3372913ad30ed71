// Stand-in for the Android system's start of this head: its entry point, compiled into the head by
// stubs/Android/AndroidHead.targets. Launcher (stubs/Android) starts the head's main launcher activity.
static class AndroidMain
{
    static int Main()
    {
        return Android.App.Launcher.Main(typeof(AndroidMain).Assembly);
    }
}
