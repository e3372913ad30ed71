// Stand-in for Mono.Android's Android.Widget.TextView, continued: formatted text, the look of the text (colours or
// colour lists, size in pixels, paint flags, gravity, one line) and a movement method that takes touches.
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public partial class TextView
    {
        ICharSequence formatted;

        public IMovementMethod MovementMethod { get; set; }

        public PaintFlags PaintFlags { get; set; } = PaintFlags.AntiAlias;

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Left;

        public bool IsSingleLine { get; private set; }

        public float TextSize { get; private set; } = 14 * Application.Context.Resources.DisplayMetrics.Density;

        public ColorStateList TextColors { get; private set; } = ColorStateList.ValueOf(new Color(0x80, 0x80, 0x80, 0xff));

        public ColorStateList HintTextColors { get; private set; } = ColorStateList.ValueOf(new Color(0xa0, 0xa0, 0xa0, 0xff));

        public int CurrentTextColor
        {
            get { return TextColors.GetColorForState(DrawableState, TextColors.DefaultColor); }
        }

        public int CurrentHintTextColor
        {
            get { return HintTextColors.GetColorForState(DrawableState, HintTextColors.DefaultColor); }
        }

        public ICharSequence TextFormatted
        {
            get { return formatted != null && formatted.ToString() == Text ? formatted : new String(Text); }
            set { SetText(value, BufferType.Normal); }
        }

        internal virtual int[] DrawableState
        {
            get { return new int[0]; }
        }

        public void SetText(ICharSequence text, BufferType type)
        {
            formatted = type == BufferType.Spannable && text != null && !(text is ISpannable) ? new SpannableString(text) : text;
            Text = text?.ToString();
        }

        public void SetTextColor(Color color)
        {
            TextColors = ColorStateList.ValueOf(color);
        }

        public void SetTextColor(ColorStateList colors)
        {
            TextColors = colors;
        }

        public void SetHintTextColor(Color color)
        {
            HintTextColors = ColorStateList.ValueOf(color);
        }

        public void SetHintTextColor(ColorStateList colors)
        {
            HintTextColors = colors;
        }

        // The stand-in's fonts are not scaled, so a scaled pixel is a density-independent one.
        public void SetTextSize(ComplexUnitType unit, float size)
        {
            // The unit is never read: a size given in pixels or points is still multiplied by the
            // density, whereas Android would take pixels as they are and convert other units by
            // their own factors.
            TextSize = size * Resources.DisplayMetrics.Density;
        }

        // Android only draws with the typeface.
        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
        }

        public void SetSingleLine(bool singleLine)
        {
            IsSingleLine = singleLine;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (MovementMethod != null && TextFormatted is ISpannable text && MovementMethod.OnTouchEvent(this, text, e))
                return true;
            return base.OnTouchEvent(e);
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1
        }
    }
}
