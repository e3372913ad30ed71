using Xamarin.Forms;

namespace WELVEBEX.Styles
{
    /// <summary>
    /// The app's colours; App.xaml offers each under its name as an application resource. Grey_N
    /// is the grey of level N.
    /// </summary>
    public static class AppColors
    {
        public static readonly Color Grey_0 = Color.FromRgb(0, 0, 0);
        public static readonly Color Grey_90 = Color.FromRgb(90, 90, 90);
        public static readonly Color Grey_120 = Color.FromRgb(120, 120, 120);
        public static readonly Color Grey_210 = Color.FromRgb(210, 210, 210);
        public static readonly Color Grey_240 = Color.FromRgb(240, 240, 240);
        public static readonly Color Grey_250 = Color.FromRgb(250, 250, 250);
        public static readonly Color Grey_255 = Color.FromRgb(255, 255, 255);
        public static readonly Color Blue_12 = Color.FromHex("#1277B6");
        public static readonly Color Turquoise_6 = Color.FromHex("#00A3A6");
        public static readonly Color Green_3 = Color.FromHex("#5BC096");
        public static readonly Color Alarm_red = Color.FromHex("#E0484F");
    }
}
