using Android.OS;
using WELVEBEX.Services.Interfaces;

namespace WELVEBEX.Droid.Services
{
	/// <summary>
	/// The app and the Android version it runs on, as a user agent.
	/// </summary>
	class UserAgentService : IUserAgentService
	{
		public string GetUserAgent()
		{
			return string.Format("WELVEBEX/{0} (Linux; Android API {1})", new VersionChecker().GetCurrentVersion(), (int)Build.VERSION.SdkInt);
		}
	}
}
