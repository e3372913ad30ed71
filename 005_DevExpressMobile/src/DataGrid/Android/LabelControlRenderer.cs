/*
 * Renders a LabelControl on Android by copying its LabelText, font, text color, size and
 * underline/strikeout flags onto the native text view. When an element is attached, only the text
 * and the flags are applied. Each later property change is routed to one targeted update.
 */
using Android.Graphics;
using DevExpress.Mobile.DataGrid.Internal;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DevExpress.Mobile.DataGrid.Android {
	public class LabelControlRenderer : LabelRenderer {
		private DevExpress.Mobile.DataGrid.Internal.LabelControl LabelControl { get { return (LabelControl)Element; } }
		public LabelControlRenderer() {
		}
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e) {
			base.OnElementChanged(e);
			UpdateLabelText();
			UpdateFlags();
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// A property matched by one of these branches is handled only here;
			// base.OnElementPropertyChanged runs only in the final else branch.
			if(e.PropertyName == Xamarin.Forms.Label.FontProperty.PropertyName
				|| e.PropertyName == Xamarin.Forms.Label.FontAttributesProperty.PropertyName) {
				UpdateLabelAppearance();
			}
			else if(e.PropertyName == Xamarin.Forms.Label.TextColorProperty.PropertyName) {
				UpdateTextColor();
			}
			else if(e.PropertyName == DevExpress.Mobile.DataGrid.Internal.LabelControl.LabelTextProperty.PropertyName) {
				UpdateLabelText();
			}
			else if(e.PropertyName == Xamarin.Forms.Label.FontSizeProperty.PropertyName) {
				UpdateTextSize();
			} 
			else if(e.PropertyName == LabelControl.FontUnderlineProperty.PropertyName
				|| e.PropertyName == LabelControl.FontStrikeoutProperty.PropertyName) {
				UpdateFlags();
			}
			else {
				base.OnElementPropertyChanged(sender, e);
			}
		}
		protected void UpdateLabelAppearance() {
			string text = (Element as DevExpress.Mobile.DataGrid.Internal.LabelControl).LabelText;
			ThemeFontAttributes fontAttributes = new ThemeFontAttributes(Element.FontFamily, Element.FontSize, Element.FontAttributes, Element.TextColor);
			// FormattedText takes precedence when set; otherwise the plain LabelText is turned
			// into a FormattedString through its implicit string conversion.
			FormattedString formattedText = Element.FormattedText ?? text;
			Control.TextFormatted = formattedText.ToAttributed(fontAttributes.FontObject, Element.TextColor, Control);
		}
		protected void UpdateTextColor() {
			Control.SetTextColor(Element.TextColor.ToAndroid());
		}
		protected void UpdateTextSize() {
			// Forms font sizes are scaled pixels, as the base label renderer sets them.
			Control.SetTextSize(global::Android.Util.ComplexUnitType.Sp, (float)Element.FontSize);
		}
		protected void UpdateLabelText() {
			Control.Text = (Element as DevExpress.Mobile.DataGrid.Internal.LabelControl).LabelText;
		}
		void UpdateFlags() {
			// Each flag changes only when the element's value differs from the bit already in
			// PaintFlags. For example, FontUnderline true with the bit clear ORs UnderlineText in,
			// and false with the bit set masks it out. Other paint bits are left untouched.
			if(LabelControl.FontUnderline != ((Control.PaintFlags & PaintFlags.UnderlineText) != 0)) {
				if(LabelControl.FontUnderline)
					Control.PaintFlags |= PaintFlags.UnderlineText;
				else
					Control.PaintFlags &= ~PaintFlags.UnderlineText;
			}
			if(LabelControl.FontStrikeout != ((Control.PaintFlags & PaintFlags.StrikeThruText) != 0)) {
				if(LabelControl.FontStrikeout)
					Control.PaintFlags |= PaintFlags.StrikeThruText;
				else
					Control.PaintFlags &= ~PaintFlags.StrikeThruText;
			}
		}
	}
}
