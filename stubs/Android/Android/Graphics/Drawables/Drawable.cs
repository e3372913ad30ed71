// Stand-in for Mono.Android's Android.Graphics.Drawables: a shape with a stroke or a gradient between colours, and a
// stack of drawables with insets.
using System;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Nothing is drawn here; Android's Drawable is abstract and draws onto a canvas.
    /// </summary>
    public class Drawable : Java.Lang.Object
    {
    }

    public class GradientDrawable : Drawable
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

        public int StrokeWidth { get; private set; }

        public Color StrokeColor { get; private set; }

        public GradientType GradientType { get; private set; }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetGradientType(GradientType gradient)
        {
            GradientType = gradient;
        }

        /// <summary>
        /// Only LeftRight is defined here; Android's Orientation has eight directions, LeftRight
        /// being the seventh.
        /// </summary>
        public enum Orientation
        {
            LeftRight = 6
        }
    }

    /// <summary>
    /// Only the linear type exists here; Android also has radial and sweep gradients.
    /// </summary>
    public enum GradientType
    {
        LinearGradient = 0
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;
        readonly int[][] insets;

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = layers;
            insets = Array.ConvertAll(layers, l => new int[4]);
        }

        public Drawable GetDrawable(int index)
        {
            return layers[index];
        }

        public void SetLayerInset(int index, int l, int t, int r, int b)
        {
            insets[index] = new[] { l, t, r, b };
        }

        public int GetLayerInsetLeft(int index)
        {
            return insets[index][0];
        }

        public int GetLayerInsetTop(int index)
        {
            return insets[index][1];
        }

        public int GetLayerInsetRight(int index)
        {
            return insets[index][2];
        }

        public int GetLayerInsetBottom(int index)
        {
            return insets[index][3];
        }
    }
}
