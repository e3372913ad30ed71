/*
 * Reports Android as the operating system name, and works out the screen DPI from the display
 * density of the application context.
 */
using System;

using DevExpress.Mobile.DataGrid.Android;
using Android.App;

namespace DevExpress.Mobile.Core.Internal
{
	public class DroidEnvironmentService : IEnvironmentService
	{
		public DroidEnvironmentService()
		{
		}
		#region IEnvironmentService implementation
		public string OperatingSystemName
		{
			get { return "Android"; }
		}
		public int ScreenDpi
		{
			get
			{
				float pixelsPerDp = Application.Context.Resources.DisplayMetrics.Density;
				// Density is relative to Android's 160 dpi baseline, so a density of 1.5 gives
				// Round(240.0) = 240.
				return (int)Math.Round(pixelsPerDp * 160f);
			}
		}
		#endregion
	}
}
