// Stand-in for Xamarin.Forms.Platform.Android's SwitchRenderer: a Switch shown as an Android Switch made in
// OnElementChanged; IsToggled and the native checked state follow each other.
using System.ComponentModel;
using Android.Content;
using ASwitch = Android.Widget.Switch;
using CheckedChangeEventArgs = Android.Widget.CompoundButton.CheckedChangeEventArgs;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Switch), typeof(Xamarin.Forms.Platform.Android.SwitchRenderer))]
namespace Xamarin.Forms.Platform.Android
{
    public class SwitchRenderer : ViewRenderer<Switch, ASwitch>
    {
        public SwitchRenderer(Context context) : base(context)
        {
        }

        public SwitchRenderer()
        {
        }

        protected override ASwitch CreateNativeControl()
        {
            return new ASwitch(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(CreateNativeControl());
                Control.CheckedChange += OnCheckedChange;
            }
            // Xamarin.Forms skips this when the new element is null and also applies OnColor and
            // ThumbColor; this stub sets only Checked, and with no element it throws.
            Control.Checked = Element.IsToggled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Switch.IsToggledProperty.PropertyName)
                Control.Checked = Element.IsToggled;
        }

        void OnCheckedChange(object sender, CheckedChangeEventArgs e)
        {
            ((IElementController)Element)?.SetValueFromRenderer(Switch.IsToggledProperty, e.IsChecked);
        }
    }
}
