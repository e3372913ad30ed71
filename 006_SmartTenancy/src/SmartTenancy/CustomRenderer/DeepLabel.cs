/*
 * Label whose text colour starts as a very light grey.
 */
using SmartTenancy.CustomRenderer;
using Xamarin.Forms;

namespace SmartTenancy.CustomRenderer
{
    public class DeepLabel : Label
    {

        public DeepLabel()
            : base()
        {
            this.TextColor = Color.FromHex("#ffeeeeee");
        }
    }
}
