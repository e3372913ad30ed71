// Stand-in for Mono.Android's Android.Graphics text painting: a typeface (family and style) and the paint flags.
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

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface(null, TypefaceStyle.Normal);

        Typeface(string familyName, TypefaceStyle style)
        {
            FamilyName = familyName;
            Style = style;
        }

        public string FamilyName { get; }

        public TypefaceStyle Style { get; }

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName, style);
        }
    }
}
