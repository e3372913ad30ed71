// Stand-in for Xamarin.Android.Support.v4's ContextCompat: the user has granted the app every permission it declares.
using Android.Content;
using Android.Content.PM;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission)
        {
            return (int)Permission.Granted;
        }
    }
}
