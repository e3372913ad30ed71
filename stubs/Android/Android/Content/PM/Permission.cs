// Stand-in for Mono.Android's Android.Content.PM.Permission: the answer to a permission check.
namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}
