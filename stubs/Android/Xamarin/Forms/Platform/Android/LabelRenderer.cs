// Stand-in for Xamarin.Forms.Platform.Android's LabelRenderer: a Label shown as a TextView made in OnElementChanged.
using System.ComponentModel;
using Android.Content;
using Android.Widget;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Label), typeof(Xamarin.Forms.Platform.Android.LabelRenderer))]
namespace Xamarin.Forms.Platform.Android
{
    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        public LabelRenderer()
        {
        }

        protected override TextView CreateNativeControl()
        {
            return new TextView(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(CreateNativeControl());
            UpdateText();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName)
                UpdateText();
        }

        void UpdateText()
        {
            // Formatted text goes in as a plain string, so its spans' styles are lost.
            // Xamarin.Forms builds a styled spannable from them instead.
            Control.Text = Element.FormattedText?.ToString() ?? Element.Text;
        }
    }
}
