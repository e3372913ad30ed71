/*
 * Asks the user at run time for location access, which Android 6.0 (API 23) and later require
 * instead of granting it at install. RequestRuntimePermissions checks the API level, then
 * GetPermissions checks whether fine location is already granted and, if not, requests both coarse
 * and fine location through the current activity.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using WELVEBEX.Services.Interfaces;
using Plugin.CurrentActivity;

namespace WELVEBEX.Droid.Bluetooth
{
    public class PermissionRequestDroid : IRuntimePermissionsRequest
    {
        private readonly string[] PermissionsLocation =
        {
            Manifest.Permission.AccessCoarseLocation
        };

        private readonly string[] PermissionsGroupLocation =
        {
            Manifest.Permission.AccessCoarseLocation,
            Manifest.Permission.AccessFineLocation
        };
        
        /// <summary>
        /// Request code sent with the permission request, so the activity's permission-result
        /// callback can tell which request is answered.
        /// </summary>
        private const int RequestLocationId = 0;

        public void RequestRuntimePermissions()
        {
            TryToGetPermissions();
        }

        private void TryToGetPermissions()
        {
            // Below API 23, manifest permissions are granted at install, so nothing is requested.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                GetPermissions();
                return;
            }
        }
        private void GetPermissions()
        {
            if (ContextCompat.CheckSelfPermission(Application.Context, Manifest.Permission.AccessFineLocation) != (int)Permission.Granted)
            {
                // Request the permission
                ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, Manifest.Permission.AccessFineLocation);
                // The request is asynchronous: the user's choice arrives later in the activity's
                // callback, tagged with request code 0.
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, PermissionsGroupLocation, RequestLocationId);
            }
            else
            {
                return;
            }
        }
    }
}
