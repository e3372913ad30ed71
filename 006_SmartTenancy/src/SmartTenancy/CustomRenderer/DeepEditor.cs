/*
 * Editor that starts with white text on a near-black background, set in its constructor.
 */
using SmartTenancy.CustomRenderer;
using Xamarin.Forms;

namespace SmartTenancy.CustomRenderer
{
    public class DeepEditor : Editor
    {

        public DeepEditor()
            : base()
        {
            this.TextColor = Color.FromHex("#ffffffff");
            this.BackgroundColor = Color.FromHex("#ff151515");
        }
    }
}
