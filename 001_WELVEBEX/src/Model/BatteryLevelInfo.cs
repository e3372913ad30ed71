namespace WELVEBEX.Model
{
    /// <summary>
    /// The tool's coin-cell reading and what it means: charge in percent and whether the battery
    /// needs service or is missing.
    /// </summary>
    public class BatteryLevelInfo
    {
        public bool BatteryMissing { get; set; }
        public bool ServiceRequired { get; set; }
        public int Level { get; set; }
        public int LevelPercentage { get; set; }
    }
}
