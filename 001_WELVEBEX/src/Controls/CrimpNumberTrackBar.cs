/*
 * An empty StackLayout subclass whose constructor adds nothing.
 */
using Xamarin.Forms;

namespace WELVEBEX.Controls
{
    public class CrimpNumberTrackBar : StackLayout
    {
        public CrimpNumberTrackBar()
        {
        }
    }
}
