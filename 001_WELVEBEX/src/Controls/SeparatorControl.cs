using Xamarin.Forms;

namespace WELVEBEX.Controls
{
    /// <summary>
    /// A line drawn in Color, e.g. the underline of the active statistics mode.
    /// </summary>
    public class SeparatorControl : BoxView
    {
    }
}
