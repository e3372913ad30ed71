// Stand-in for Mono.Android's Android.Graphics.Drawables, continued: a flat colour, a gradient between colours, and
// a drawable that changes with the view's state.
namespace Android.Graphics.Drawables
{
    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public partial class GradientDrawable
    {
        public GradientDrawable()
        {
        }

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            GradientOrientation = orientation;
            Colors = colors;
        }

        public Orientation GradientOrientation { get; }

        public int[] Colors { get; }

        public enum Orientation
        {
            TopBottom = 0,
            TrBl = 1,
            RightLeft = 2,
            BrTl = 3,
            BottomTop = 4,
            BlTr = 5,
            LeftRight = 6,
            TlBr = 7
        }
    }

    public class StateListDrawable : Drawable
    {
    }
}
