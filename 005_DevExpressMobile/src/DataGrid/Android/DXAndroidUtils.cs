/*
 * Converts between physical pixels and device-independent points using the view's display density.
 * With density 2, 300 pixels become 150 points, and 150 points become 300 pixels.
 */
using Android.Content.Res;
using Android.Views;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Android;
using Xamarin.Forms.Platform.Android;
using Point = Xamarin.Forms.Point;

namespace DevExpress.Mobile.DataGrid.Android
{
    public static class DXAndroidUtils
    {
        public static double PixelToDevicePoints(global::Android.Views.View view, double value)
        {
            return value / view.Resources.DisplayMetrics.Density;
        }
        public static double DevicePointsToPixel(global::Android.Views.View view, double value)
        {
            return value * view.Resources.DisplayMetrics.Density;
        }
        /// <summary>
        /// Converts each coordinate separately and returns them as a Forms Point.
        /// </summary>
        public static Point PixelToDevicePoints(global::Android.Views.View view, double x, double y)
        {
            return new Point(PixelToDevicePoints(view, x), PixelToDevicePoints(view, y));
        }
    }
}
