// Stand-in for Xamarin.Forms.Platform.Android's PickerRenderer: a Picker shown as an EditText made in
// OnElementChanged, showing the selected item, with the title as its hint.
using System.ComponentModel;
using Android.Content;
using Android.Widget;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Picker), typeof(Xamarin.Forms.Platform.Android.PickerRenderer))]
namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Tapping the field opens nothing here. Xamarin.Forms' renderer opens a dialog listing the
    /// items to pick from.
    /// </summary>
    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        public PickerRenderer()
        {
        }

        protected override EditText CreateNativeControl()
        {
            return new EditText(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(CreateNativeControl());
            UpdatePicker();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Picker.SelectedIndexProperty.PropertyName || e.PropertyName == Picker.TitleProperty.PropertyName
                || e.PropertyName == Picker.ItemsSourceProperty.PropertyName)
                UpdatePicker();
        }

        void UpdatePicker()
        {
            Control.Hint = Element.Title;
            Control.Text = Element.SelectedIndex < 0 || Element.SelectedIndex >= Element.Items.Count ? null : Element.Items[Element.SelectedIndex];
        }
    }
}
