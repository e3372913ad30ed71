/*
 * Checks that each Units coefficient pair turns a known imperial value into its metric one, and
 * that applying both coefficients returns the starting value.
 */
using WELVEBEX.Data;
using Xunit;

namespace WELVEBEX.Tests
{
    public class UnitsTests
    {
        [Fact]
        public void EachUnitPairConvertsThereAndBack()
        {
            Assert.Equal(13.5582, 10 * Units.Torque.ToMetricCoefficient, 4);
            // The last argument is the number of decimal places compared, so round trips allow for
            // rounding in the coefficients.
            Assert.Equal(10, 10 * Units.Torque.ToMetricCoefficient * Units.Torque.ToImperialCoefficient, 2);
            Assert.Equal(12.7, 0.5 * Units.FinalDiameter.ToMetricCoefficient, 4);
            Assert.Equal(0.5, 0.5 * Units.FinalDiameter.ToMetricCoefficient * Units.FinalDiameter.ToImperialCoefficient, 3);
            Assert.Equal(689.476, 100 * Units.Pressure.ToMetricCoefficient, 3);
            Assert.Equal(100, 100 * Units.Pressure.ToMetricCoefficient * Units.Pressure.ToImperialCoefficient, 2);
        }
    }
}
