namespace WELVEBEX.Model.Stats
{
    /// <summary>
    /// One group of the statistics: how many crimps it holds and how many of them passed.
    /// </summary>
    public class StatsRow
    {
        public StatsRow(string groupName, int crimpsCount, int passedCount)
        {
            GroupName = groupName;
            CrimpsCount = crimpsCount;
            PassedCount = passedCount;
        }

        public string GroupName { get; }
        public int CrimpsCount { get; }
        public int PassedCount { get; }
        public int FailedCount => CrimpsCount - PassedCount;
        public double PassedPercentage => CrimpsCount == 0 ? 0 : System.Math.Round(100.0 * PassedCount / CrimpsCount, 1);
    }
}
