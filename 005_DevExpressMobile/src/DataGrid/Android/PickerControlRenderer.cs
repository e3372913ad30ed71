/*
 * Renders a PickerControl on Android as a single-line, unpadded native text field whose colors,
 * font and alignment come from the element. The field's original hint colors are captured once, so
 * ShowHint can switch between them and a transparent hint. On attach, gravity is set from
 * HorizontalOptions, and then HorizontalOptions is forced to FillAndExpand.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DevExpress.Mobile.DataGrid.Internal;

namespace DevExpress.Mobile.DataGrid.Android {
	using System.ComponentModel;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;

	public class PickerControlRenderer : PickerRenderer {
		DevExpress.Mobile.DataGrid.Internal.PickerControl PickerControlElement { get { return Element as DevExpress.Mobile.DataGrid.Internal.PickerControl; } }
		global::Android.Content.Res.ColorStateList hintTextColors;
		public PickerControlRenderer() {
		}
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e) {
			base.OnElementChanged(e);
			Control.SetSingleLine(true);
			Control.SetPadding(0, 0, 0, 0);
			UpdateGravity();  
			// Gravity has already been read from the original HorizontalOptions on the line above.
			// UpdateGravity run after this assignment would see Fill and choose left alignment.
			PickerControlElement.HorizontalOptions = LayoutOptions.FillAndExpand;
			UpdateTextColor();
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			base.OnElementPropertyChanged(sender, e);
			if(e.PropertyName == "ShowHint" ||
				e.PropertyName == Xamarin.Forms.Label.FontProperty.PropertyName ||
				e.PropertyName == "FontColor" ||
				e.PropertyName == Xamarin.Forms.Label.BackgroundColorProperty.PropertyName
			) {
				UpdateTextColor();
			}
			else {
				// Every other property change still reapplies hint visibility, after the base
				// renderer has handled it.
				UpdateHintTextColor();
			}
		}
		void UpdateTextColor() {
			// Captured before any hint color is changed, so the field's own hint colors can be
			// restored when ShowHint turns back on.
			if(hintTextColors == null)
				hintTextColors = Control.HintTextColors;
			Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
			Control.SetTextColor(PickerControlElement.FontColor.ToAndroid());
			Control.SetTypeface(PickerControlElement.Font.ToTypeface(), PickerControlElement.Font.ToTypeface().Style);
			// Font size is applied in dip units.
			Control.SetTextSize(global::Android.Util.ComplexUnitType.Dip, (float)PickerControlElement.Font.FontSize);
			UpdateHintTextColor();
		}
		void UpdateHintTextColor() {
			if(PickerControlElement.ShowHint)
				Control.SetHintTextColor(hintTextColors);
			else
				Control.SetHintTextColor(Xamarin.Forms.Color.Transparent.ToAndroid());
		}
		void UpdateGravity() {
			Control.TextAlignment = global::Android.Views.TextAlignment.Gravity;
			var hgravity = global::Android.Views.GravityFlags.CenterHorizontal;
			// Start and Fill both align left and End aligns right; any other alignment centers
			// horizontally. Vertical centering is always added.
			if(PickerControlElement.HorizontalOptions.Alignment == LayoutAlignment.Start || PickerControlElement.HorizontalOptions.Alignment == LayoutAlignment.Fill)
				hgravity = global::Android.Views.GravityFlags.Left;
			else if(PickerControlElement.HorizontalOptions.Alignment == LayoutAlignment.End)
				hgravity = global::Android.Views.GravityFlags.Right;
			var vgravity = global::Android.Views.GravityFlags.CenterVertical;
			Control.Gravity = hgravity | vgravity;
		}
	}
}
