// Stand-in for Mono.Android's Android.Content.Res.Resources: the screen's display metrics.
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }
}
