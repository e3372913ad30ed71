/*
 * Shows a HyperlinkEdit on Android as a TextView, rebuilding its text when an element is attached
 * and when its value or text properties change. A set value that differs from NullValue becomes an
 * HTML link around the display text.
 */
using System.ComponentModel;
using Android.Text;
using Android.Text.Method;
using Xamarin.Forms.Platform.Android;
using DevExpress.Mobile.Core.Android;

namespace DevExpress.Mobile.Core.Android {
	public class HyperlinkEditRenderer : ViewRenderer<HyperlinkEdit, global::Android.Widget.TextView> {
		global::Android.Widget.TextView control;

		public HyperlinkEditRenderer() {
		}

		protected override void OnElementChanged(ElementChangedEventArgs<HyperlinkEdit> e) {
			base.OnElementChanged(e);
			// Creates the TextView only once, so a later element reuses it.
			if(control == null) {
				control = new global::Android.Widget.TextView(Context);
				SetNativeControl(control);
			}
			SetupHyperlink();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			base.OnElementPropertyChanged(sender, e);
			if(e.PropertyName == "EditValue" ||
			    e.PropertyName == "NullValue" ||
			    e.PropertyName == "Text" ||
			    e.PropertyName == "NullText") {
				SetupHyperlink();
			}
		}

		void SetupHyperlink() {
			control.Clickable = true;
			control.MovementMethod = LinkMovementMethod.Instance;
			// For example, EditValue "x" with DisplayText "Go" gives <a href='x'>Go</a>, while a
			// null value shows plain "Go".
			var text = (Element.EditValue == null || Equals(Element.EditValue, Element.NullValue)) ? Element.DisplayText : string.Format("<a href='{0}'>{1}</a>", Element.EditValue, Element.DisplayText);
			control.SetText(Html.FromHtml(text), global::Android.Widget.TextView.BufferType.Spannable);
		}
	}
}
