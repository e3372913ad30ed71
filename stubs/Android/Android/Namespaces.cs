// Stand-in for parts of Mono.Android that the code names only in using directives (Android.Runtime, Android.Database,
// Android.Views.Animations, Android.Views.InputMethods): one type each, so that the namespaces exist.
namespace Android.Runtime
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public sealed class PreserveAttribute : System.Attribute
    {
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
    }
}

namespace Android.Views.InputMethods
{
    public sealed class InputMethodManager : Java.Lang.Object
    {
    }
}
