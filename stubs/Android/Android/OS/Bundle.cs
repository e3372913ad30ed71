// Stand-in for Mono.Android's Android.OS.Bundle: the saved state handed to an activity (none on a fresh start).
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}
