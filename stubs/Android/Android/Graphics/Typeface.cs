// Stand-in for Mono.Android's Android.Graphics text painting: a typeface (its style) and the paint flags.
using System;

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
        StrikeThruText = 16
    }

    // The stand-in draws no text, so a typeface keeps only its style.
    public class Typeface : Java.Lang.Object
    {
        Typeface(TypefaceStyle style)
        {
            Style = style;
        }

        public TypefaceStyle Style { get; }

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(style);
        }
    }
}
