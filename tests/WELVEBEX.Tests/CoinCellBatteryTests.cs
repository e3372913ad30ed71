/*
 * Checks how CoinCellBatteryInfoProvider maps a raw coin cell reading to a level: the raw value is
 * kept, a percentage derived, and flags mark when service is due or no cell is present.
 */
using WELVEBEX.Data;
using Xunit;

namespace WELVEBEX.Tests
{
    public class CoinCellBatteryTests
    {
        [Theory]
        [InlineData(85, 96, false, false)]
        [InlineData(62, 20, false, false)]
        [InlineData(61, 16, true, false)]
        [InlineData(57, 3, true, false)]
        [InlineData(90, 100, false, false)]
        [InlineData(56, 0, true, false)]
        [InlineData(0, 0, true, true)]
        public void RawReadingGivesPercentAndWarnings(int raw, int percent, bool serviceRequired, bool missing)
        {
            // The cases trace the edges. 62 gives 20% and no service, while 61 gives 16% and needs
            // service. Below the table, 56 is 0%; above it, 90 is 100%. Only 0 marks the cell as
            // missing.
            var info = CoinCellBatteryInfoProvider.GetBateryLevelInfo(raw);

            Assert.Equal(raw, info.Level);
            Assert.Equal(percent, info.LevelPercentage);
            Assert.Equal(serviceRequired, info.ServiceRequired);
            Assert.Equal(missing, info.BatteryMissing);
        }

        [Fact]
        public void EveryReadingOfTheTableHasALevel()
        {
            // Across readings 57 to 85, each step up in raw value must raise the percentage, so no
            // two readings share a level.
            int previous = 0;
            for (int raw = 57; raw <= 85; raw++)
            {
                int percent = CoinCellBatteryInfoProvider.GetBateryLevelInfo(raw).LevelPercentage;
                Assert.True(percent > previous);
                previous = percent;
            }
        }
    }
}
