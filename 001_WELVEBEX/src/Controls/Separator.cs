/*
 * Orientations and stroke styles for a separator line.
 */
using Xamarin.Forms;

namespace WELVEBEX.Controls
{
    public enum SeparatorOrientation
    {
        Vertical,
        Horizontal
    }

    public enum StrokeType
    {
        Solid,
        Dotted,
        Dashed
    }
}
