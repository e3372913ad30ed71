// Stand-in for Xamarin.Forms.Platform.Android's ColorExtensions: a Forms colour as an Android ARGB colour.
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
        {
            return new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
        }

        public static AColor ToAndroid(this Color self, Color defaultColor)
        {
            return self.IsDefault ? defaultColor.ToAndroid() : self.ToAndroid();
        }
    }
}
