// Stand-in for Plugin.Settings.Abstractions (Xam.Plugins.Settings): the settings store's interface.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        bool AddOrUpdateValue<T>(string key, T value);
    }
}
