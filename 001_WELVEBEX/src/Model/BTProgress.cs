namespace WELVEBEX.Model
{
    /// <summary>
    /// Progress of a crimp transfer from the tool, as the screens show it.
    /// </summary>
    public class BTProgress
    {
        public enum ProgressType
        {
            Unknown,
            CrimpTransferKnownTotal,
            CrimpTransferUnknownTotal,
            CrimpDatesAnalysis
        }

        public int Current { get; set; }
        public int Total { get; set; }
        public ProgressType ProgType { get; set; }
    }
}
