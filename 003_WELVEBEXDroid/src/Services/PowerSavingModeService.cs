using Android.App;
using Android.Content;
using Android.OS;
using WELVEBEX.Services.Interfaces;

namespace WELVEBEX.Droid.Services
{
	/// <summary>
	/// Whether the device's battery saver is on.
	/// </summary>
	class PowerSavingModeService : IPowerSavingModeService
	{
		public bool IsPowerSavingModeEnabled()
		{
			var powerManager = (PowerManager)Application.Context.GetSystemService(Context.PowerService);
			return powerManager.IsPowerSaveMode;
		}
	}
}
