using Android.App;

namespace DevExpress.Mobile.DataGrid.Android {
	/// <summary>
	/// The root view of the activity's window; null until Xamarin.Forms is started with an activity.
	/// </summary>
	public class DroidRootViewAccess : IDroidRootViewAccess {
		public global::Android.Views.View RootView {
			get {
				Activity activity = Xamarin.Forms.Forms.Context as Activity;
				return activity == null ? null : activity.Window.DecorView;
			}
		}
	}
}
