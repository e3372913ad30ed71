using Android.App;
using Android.Content.PM;
using Android.OS;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using Plugin.CurrentActivity;
using Plugin.Media;
using WELVEBEX.Controls;
using WELVEBEX.Droid.Bluetooth;
using WELVEBEX.Droid.Controls;
using WELVEBEX.Droid.IO;
using WELVEBEX.Droid.Services;
using WELVEBEX.IO.Sqlite;
using WELVEBEX.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace WELVEBEX.Droid
{
	/// <summary>
	/// The app's screen: starts the grid's platform and Xamarin.Forms, the crash and metrics reports and the media picker,
	/// registers the platform services, asks for the location permission that Bluetooth scanning
	/// needs and shows the app sized to the screen in dp.
	/// </summary>
	[Activity(Label = "WELVEBEX", Icon = "@drawable/login_icon", MainLauncher = true)]
	public class MainActivity : FormsAppCompatActivity
	{
		const string HockeyAppId = "YOUR_HOCKEYAPP_ID";

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			CrossCurrentActivity.Current.Init(this, bundle);
			// The grid's platform starts first, so its renderers are loaded when Xamarin.Forms
			// looks for renderers.
			DevExpress.Mobile.Forms.Init();
			Forms.Init(this, bundle);
			CrashManager.Register(this, HockeyAppId);
			MetricsManager.Register((Android.App.Application)Android.App.Application.Context, HockeyAppId);
			CrossMedia.Current.Initialize();

			DependencyService.Register<ISettingsService, BTService>();
			DependencyService.Register<IRuntimePermissionsRequest, PermissionRequestDroid>();
			DependencyService.Register<ISqliteConnection, SqliteConnection>();
			DependencyService.Register<ISecurityService, SecurityService>();
			DependencyService.Register<IVersionChecker, VersionChecker>();
			DependencyService.Register<IUserAgentService, UserAgentService>();
			DependencyService.Register<IPowerSavingModeService, PowerSavingModeService>();
			DependencyService.Register<IBrowserService, BrowserService>();
			DependencyService.Register<IPicturePicker, PicturePicker>();
			DependencyService.Register<IMobTimer, MobTimer>();

			DependencyService.Get<IRuntimePermissionsRequest>().RequestRuntimePermissions();

			var metrics = Resources.DisplayMetrics;
			LoadApplication(new App((int)(metrics.WidthPixels / metrics.Density), (int)(metrics.HeightPixels / metrics.Density)));
		}

		/// <summary>
		/// The answer to the location request (code 0); scanning works once it is granted.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}
	}
}
