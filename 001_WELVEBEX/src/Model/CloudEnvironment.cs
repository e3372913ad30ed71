/*
 * Cloud environment the app targets: production, test or development.
 */
namespace WELVEBEX.Model
{
    public enum CloudEnvironment
    {
       Prod,
       Test,
       Dev
    }
}
