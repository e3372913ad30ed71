// Stand-in for Mono.Android's Android.Views.Window: the activity's window.
namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        public ViewGroup DecorView { get; } = new DecorView();
    }
}
