// Stand-in for Mono.Android's Android.Views.Window: the activity's window and how it makes room for the keyboard.
namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }

        public ViewGroup DecorView { get; } = new DecorView();

        public void SetSoftInputMode(SoftInput mode)
        {
            SoftInputMode = mode;
        }
    }

    public enum SoftInput
    {
        AdjustResize = 16,
        AdjustPan = 32
    }
}
