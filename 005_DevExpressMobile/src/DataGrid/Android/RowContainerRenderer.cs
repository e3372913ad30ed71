/*
 * Android renderer that lets a virtual row container reach its native view and hide it. When the
 * element changes, the old element's link is cleared only if it still points here, and the new
 * element is linked to this renderer.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RectangleF = System.Drawing.RectangleF;
using SizeF = System.Drawing.SizeF;
using Rectangle = Xamarin.Forms.Rectangle;
using Size = Xamarin.Forms.Size;
using DevExpress.Mobile.DataGrid.Internal;

namespace DevExpress.Mobile.DataGrid.Android {
	public class RowContainerRenderer : VisualElementRenderer<Layout<Xamarin.Forms.View>>, IVirtualRowContainerNativeElement {
		bool IVirtualRowContainerNativeElement.IsHidden {
			get { return Visibility != ViewStates.Visible; }
			// True makes the view Invisible rather than Gone, so it keeps its layout space.
			set { Visibility = value ? ViewStates.Invisible : ViewStates.Visible; }
		}
		protected override void OnElementChanged(ElementChangedEventArgs<Layout<Xamarin.Forms.View>> e) {
			base.OnElementChanged(e);
			if(e.NewElement != e.OldElement) {
				IVirtualRowContainerNativeAccess iAccess = e.OldElement as IVirtualRowContainerNativeAccess;
                if(iAccess != null && iAccess.NativeElement == this)
                    iAccess.NativeElement = null;
				iAccess = e.NewElement as IVirtualRowContainerNativeAccess;
				if(iAccess != null)
					iAccess.NativeElement = this;
			}
		}
	}
}
