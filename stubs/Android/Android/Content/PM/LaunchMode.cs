// Stand-in for Mono.Android's Android.Content.PM.LaunchMode: how an intent for a running activity reaches it (singleTop:
// in OnNewIntent of the activity on top, instead of a new activity; the default starts a new one).
namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleTop = 1
    }
}
