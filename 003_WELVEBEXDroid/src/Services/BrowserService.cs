using Android.Content;
using Plugin.CurrentActivity;
using WELVEBEX.Services.Interfaces;
using Uri = Android.Net.Uri;

namespace WELVEBEX.Droid.Services
{
	/// <summary>
	/// Hands a web address to the device's browser.
	/// </summary>
	class BrowserService : IBrowserService
	{
		public void OpenURI(string uri)
		{
			CrossCurrentActivity.Current.Activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse(uri)));
		}
	}
}
