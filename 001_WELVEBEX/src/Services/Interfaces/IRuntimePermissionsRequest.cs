/*
 * Declares one action that requests runtime permissions and returns nothing to the caller.
 */
namespace WELVEBEX.Services.Interfaces
{
    public interface IRuntimePermissionsRequest
    {
        void RequestRuntimePermissions();
    }
}
