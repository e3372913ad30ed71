/*
 * Converts a coin cell reading vc into a BatteryLevelInfo with a percentage and service flags,
 * using a lookup table that is filled lazily on the first call.
 */
using System.Collections.Generic;

using WELVEBEX.Model;

namespace WELVEBEX.Data
{
    public static class CoinCellBatteryInfoProvider
    {
        /// <summary>
        /// Keys 57 through 85 each map to a percentage; the field stays null until Init runs.
        /// </summary>
        static Dictionary<int, int> _levels;

        private static void Init()
        {
            _levels = new Dictionary<int, int>();

            _levels.Add(85, 96);
            _levels.Add(84, 93);
            _levels.Add(83, 90);
            _levels.Add(82, 86);
            _levels.Add(81, 83);
            _levels.Add(80, 80);
            _levels.Add(79, 76);
            _levels.Add(78, 73);
            _levels.Add(77, 70);
            _levels.Add(76, 66);
            _levels.Add(75, 63);
            _levels.Add(74, 60);
            _levels.Add(73, 56);
            _levels.Add(72, 53);
            _levels.Add(71, 50);
            _levels.Add(70, 46);
            _levels.Add(69, 43);
            _levels.Add(68, 40);
            _levels.Add(67, 36);
            _levels.Add(66, 33);
            _levels.Add(65, 30);
            _levels.Add(64, 26);
            _levels.Add(63, 23);
            _levels.Add(62, 20);
            _levels.Add(61, 16);
            _levels.Add(60, 13);
            _levels.Add(59, 10);
            _levels.Add(58, 6);
            _levels.Add(57, 3);
        }


        public static BatteryLevelInfo GetBateryLevelInfo(int vc)
        {
            if (_levels == null)
            {
                Init();
            }

            // Readings outside the table are clamped: above 85 gives 100 percent, and below 57
            // gives 0 percent with service required, where exactly 0 is reported as a missing
            // battery.
            if (vc > 85)
            {
                return new BatteryLevelInfo
                {
                    BatteryMissing = false,
                    Level = vc,
                    LevelPercentage = 100,
                    ServiceRequired = false
                };
            }

            if (vc < 57)
            {
                return new BatteryLevelInfo
                {
                    BatteryMissing = vc == 0,
                    Level = vc,
                    LevelPercentage = 0,
                    ServiceRequired = true
                };
            }

            // Every vc reaching here lies in 57..85, so the lookup always finds a key; for example
            // vc 70 gives 46 percent with no service, while vc 60 gives 13 percent and
            // ServiceRequired true because it is below 62.
            return new BatteryLevelInfo
            {
                BatteryMissing = false,
                Level = vc,
                LevelPercentage = _levels[vc],
                ServiceRequired = vc < 62
            };
        }
    }
}
