/*
 * Divides a size by the Android display density; for example, 300 at density 2.0 gives 150, and
 * the int cast truncates any fraction toward zero.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DevExpress.Mobile.DataGrid;
using Android.Graphics;
using Xamarin.Forms;
using Android.Graphics.Drawables;

namespace DevExpress.Mobile.DataGrid.Android {
	class DroidDisplayService : Java.Lang.Object, IDisplayService {
		#region IDisplayService
		public int ConvertToNativeSize(int value) {
			float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
			return (int)(value / scale);
		}
		#endregion
	}
}
