/*
 * The two mobile platforms the app can run on.
 */
namespace WELVEBEX.Data
{
    public enum DevicePlatform
    {
        Android,
        iOS
    }
}
