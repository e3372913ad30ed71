// Stand-in for Mono.Android's Android.Provider.Settings: the actions that open the system settings screens.
namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
