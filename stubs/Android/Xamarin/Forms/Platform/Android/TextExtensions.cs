// Stand-in for Xamarin.Forms.Platform.Android's FontExtensions and FormattedStringExtensions: a Forms font as a
// typeface, and formatted text as the character sequence a TextView shows (the spans' texts in order).
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Java.Lang;

namespace Xamarin.Forms.Platform.Android
{
    public static class FontExtensions
    {
        public static Typeface ToTypeface(this Font self)
        {
            var style = TypefaceStyle.Normal;
            if ((self.FontAttributes & FontAttributes.Bold) != 0)
                style |= TypefaceStyle.Bold;
            if ((self.FontAttributes & FontAttributes.Italic) != 0)
                style |= TypefaceStyle.Italic;
            return Typeface.Create(self.FontFamily, style);
        }
    }

    public static class FormattedStringExtensions
    {
        public static ICharSequence ToAttributed(this FormattedString formattedString, Font defaultFont, Color defaultForegroundColor, TextView textView)
        {
            return formattedString == null ? null : new SpannableString(new String(formattedString.ToString()));
        }
    }
}
