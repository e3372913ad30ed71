using WELVEBEX.Services.Interfaces;

namespace WELVEBEX.Droid.Services
{
	/// <summary>
	/// The installed app's version (major.minor.build).
	/// </summary>
	class VersionChecker : IVersionChecker
	{
		public string GetCurrentVersion()
		{
			return typeof(VersionChecker).Assembly.GetName().Version.ToString(3);
		}
	}
}
