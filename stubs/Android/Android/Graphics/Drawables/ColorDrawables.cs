// Stand-in for Mono.Android's Android.Graphics.Drawables, continued: a flat colour, and a drawable that changes with
// the view's state.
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

    public class StateListDrawable : Drawable
    {
    }
}
