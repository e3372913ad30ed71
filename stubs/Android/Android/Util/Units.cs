// Stand-in for Mono.Android's Android.Util units and attribute sets.
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3
    }

    public interface IAttributeSet
    {
    }
}
