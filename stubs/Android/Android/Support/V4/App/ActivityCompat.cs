// Stand-in for Xamarin.Android.Support.v4's ActivityCompat: a permission request is answered, granted, on the
// activity's OnRequestPermissionsResult after the call has returned, as the system dialog would.
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return false;
        }

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = Array.ConvertAll(permissions, p => Permission.Granted);
            new Handler(Looper.MainLooper).Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}
