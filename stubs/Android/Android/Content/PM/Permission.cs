// Stand-in for Mono.Android's Android.Content.PM.Permission: the answer to a permission check.
namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0
    }
}
