/*
 * Unit system for values: default, metric or imperial.
 */
namespace WELVEBEX.Model
{
    public enum UnitsSystem
    {
        Default,
        Metric,
        Imperial
    }
}
