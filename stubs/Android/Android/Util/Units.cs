// Stand-in for Mono.Android's Android.Util units and attribute sets.
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Dip = 1,
        Sp = 2
    }

    public interface IAttributeSet
    {
    }
}
