/*
 * Persists one string under a single key in the same Plugin.Settings store used by the
 * configuration settings class. The getter returns the default when the key is unset.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace SmartTenancy.Helpers
{
    public static class Settings
    {
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        public static string GeneralSettings
        {
            get { return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault); }
            set { AppSettings.AddOrUpdateValue(SettingsKey, value); }
        }
    }
}
