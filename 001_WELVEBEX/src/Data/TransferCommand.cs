/*
 * Which crimps a transfer covers: last one, last N, today's or a date range.
 */
namespace WELVEBEX.Data
{
    internal enum TransferCommand
    {
        NotSet,
        LastCrimp,
        LastNCrimps,
        TodayCrimps,
        DateRangeCrimps,
    }
}
