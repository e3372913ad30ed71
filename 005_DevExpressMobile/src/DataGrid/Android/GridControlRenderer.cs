/*
 * Android renderer linking a GridControl to its native view. On element change it registers the
 * view with the visual tree service, hands it to the grid's Android gesture service and refreshes
 * the theme if not yet changed. Attaching to a window re-registers a grid that has already loaded,
 * then loads it; detaching or disposing unregisters the view and disposes the grid.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DevExpress.Mobile.Core;
using DevExpress.Mobile.DataGrid.Internal;
using DevExpress.Mobile.DataGrid.Theme;

namespace DevExpress.Mobile.DataGrid.Android {
	public class GridControlRenderer : VisualElementRenderer<Grid> {
		public GridControlRenderer() {
			// Runs when the renderer is created, before any element is assigned.
			GridControlHelper.SetRendererLoaded(true);
		}
		/// <summary>
		/// Unregisters the old element and registers the new one, if there is one.
		/// </summary>
		protected override void OnElementChanged(ElementChangedEventArgs<Grid> e) {
			base.OnElementChanged(e);
			IVisualTreeService visualService = GlobalServices.Instance.GetService<IVisualTreeService>();
			if(visualService != null) {
				// The old element is mapped to null and the new one to this renderer; either may
				// be null here.
				visualService.RegisterNativeContent(e.OldElement, null);
				visualService.RegisterNativeContent(e.NewElement, this);
			}
			// The cast throws if the new element is a Grid but not a GridControl; null passes
			// through.
			GridControl gridControl = (GridControl)e.NewElement;
			if(gridControl != null) {
				DroidGestureRecognizerService droidService = gridControl.GetService<IGestureRecognizerService>() as DroidGestureRecognizerService;
				if(droidService != null)
					droidService.SetNativeGrid(gridControl, this);
			}
			// The new element must implement IAndroidThemeChanger, or the cast throws.
			if(e.NewElement != null && !((IAndroidThemeChanger)e.NewElement).IsThemeChanged) {
				((IAndroidThemeChanger)e.NewElement).RefreshTheme();
			}
		}
		protected override void DetachViewFromParent(int index) {
			base.DetachViewFromParent(index);
		}
		protected override void OnDetachedFromWindow() {
			GlobalServices.Instance.GetService<IVisualTreeService>().UnregisterNativeContent(Element);
			GridControl grid = Element as GridControl;
			if(grid != null)
				grid.Dispose();
			base.OnDetachedFromWindow();
		}
		protected override void OnAttachedToWindow() {
			base.OnAttachedToWindow();
			GridControl grid = Element as GridControl;
			if(grid != null) {
				// A grid that has already loaded is registered again, since detaching unregistered
				// it; LoadInVisualTree runs in either case.
				if(grid.IsLoadedInVisualTree) {
					GlobalServices.Instance.GetService<IVisualTreeService>().RegisterNativeContent(grid, this);
				}
				grid.LoadInVisualTree();
			}
		}

		protected override void Dispose(bool disposing) {
			GlobalServices.Instance.GetService<IVisualTreeService>().UnregisterNativeContent(Element);
			GridControl grid = Element as GridControl;
			if(grid != null)
				grid.Dispose();
			base.Dispose(disposing);
		}
	}
}
