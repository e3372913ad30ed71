// Stand-in for Mono.Android's Android.Util.DisplayMetrics: the screen of a common phone (1080 x 1920 px at 420 dpi,
// i.e. 411 x 731 dp); settable, as a test picks a device.
namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;

        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;
    }
}
