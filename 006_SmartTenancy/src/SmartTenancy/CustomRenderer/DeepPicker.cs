/*
 * Picker that starts with white text on a near-black background, set in its constructor.
 */
using SmartTenancy.CustomRenderer;
using Xamarin.Forms;

namespace SmartTenancy.CustomRenderer
{
    public class DeepPicker : Picker
    {

        public DeepPicker()
            : base()
        {
            this.TextColor = Color.FromHex("#ffffffff");
            this.BackgroundColor = Color.FromHex("#ff151515");
        }
    }
}
