/*
 * Android renderer for a Forms view that consumes touches unless its element is input-transparent;
 * with no element attached, touches pass through.
 */
using DevExpress.Mobile.DataGrid.Internal;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DevExpress.Mobile.DataGrid.Android {
	public class AdornerViewRenderer : VisualElementRenderer<Xamarin.Forms.View>
	{
		public AdornerViewRenderer()
		{
		}

		public override bool OnTouchEvent (global::Android.Views.MotionEvent e) {
			return Element != null ? !Element.InputTransparent : false;
		}
	}
}
