/*
 * Paints a GradientBoxView's background on Android as either a solid color or a left-to-right
 * gradient from Color to Color2. The background is rebuilt when an element is attached and
 * whenever Color, BackgroundColor or Color2 changes.
 */
using Xamarin.Forms;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;
using DevExpress.Mobile.DataGrid.Internal;
using DevExpress.Mobile.DataGrid;
using System.ComponentModel;

namespace DevExpress.Mobile.DataGrid.Android {
	public class GradientBoxViewRenderer : VisualElementRenderer<GradientBoxView> {
		public GradientBoxViewRenderer() {
			AutoPackage = false;
		}
		protected override void OnElementChanged(ElementChangedEventArgs<GradientBoxView> e) {
			base.OnElementChanged(e);
			UpdateBackground();
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			base.OnElementPropertyChanged(sender, e);
			if(e.PropertyName == BoxView.ColorProperty.PropertyName || e.PropertyName == BoxView.BackgroundColorProperty.PropertyName || e.PropertyName == GradientBoxView.Color2Property.PropertyName) {
				UpdateBackground();
			}
		}
		void UpdateBackground() {
			// A plain fill is used when Color2 is empty or equals Color. Otherwise a two-stop
			// gradient is built. In both branches a default Forms color maps to transparent before
			// the ARGB value is taken.
			if(DevExpress.Utils.DXColor.IsEmpty(Element.Color2) || Element.Color == Element.Color2) {
				SetBackgroundColor(Element.Color.ToAndroid(Xamarin.Forms.Color.Transparent));
			} else {
				global::Android.Graphics.Drawables.GradientDrawable gd = new global::Android.Graphics.Drawables.GradientDrawable(
					global::Android.Graphics.Drawables.GradientDrawable.Orientation.LeftRight,
					new int[] { Element.Color.ToAndroid(Xamarin.Forms.Color.Transparent).ToArgb(), (Element.Color2.ToAndroid(Xamarin.Forms.Color.Transparent).ToArgb()) });
				SetBackgroundDrawable(gd);
			}
		}
	}
}
