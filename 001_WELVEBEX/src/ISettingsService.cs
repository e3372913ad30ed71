/*
 * Checks whether Bluetooth is on and opens the device settings.
 */
namespace WELVEBEX
{
    public interface ISettingsService
    {
        bool IsBTEnabled();

        void OpenSettings();
    }
}
