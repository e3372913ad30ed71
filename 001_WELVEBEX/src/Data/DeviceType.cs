/*
 * Device size classes; the inspector grid drops its size column on SmallPhone.
 */
namespace WELVEBEX.Data
{
    public enum DeviceType
    {
        SmallPhone,
        BigPhone,
        Tablet
    }
}
