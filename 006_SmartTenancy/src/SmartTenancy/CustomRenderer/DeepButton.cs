/*
 * Button that starts with white text on a dark grey background. Values set after construction
 * override these.
 */
using SmartTenancy.CustomRenderer;
using Xamarin.Forms;

namespace SmartTenancy.CustomRenderer
{
    public class DeepButton : Button
    {

        public DeepButton()
            : base()
        {
            this.TextColor = Color.FromHex("#ffffffff");
            this.BackgroundColor = Color.FromHex("#ff4B4B4B");
        }
    }
}
