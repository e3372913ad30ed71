namespace WELVEBEX.BTCommunication.Model
{
    /// <summary>
    /// How far a transfer has got: Current of Total records (Total is 0 while unknown), or Current of
    /// Total steps of a date search.
    /// </summary>
    public class ProgressEventArgs
    {
        public ProgressType ProgType { get; set; }
        public int Current { get; set; }
        public int Total { get; set; }
    }
}
