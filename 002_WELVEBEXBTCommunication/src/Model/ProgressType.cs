/*
 * Kinds of progress, given explicit numbers, with Unknown as the zero default.
 */
namespace WELVEBEX.BTCommunication.Model
{
    public enum ProgressType
    {
        Unknown = 0,
        CrimpTransferKnownTotal = 1,
        CrimpTransferUnknownTotal = 2,
        CrimpDatesAnalysis =3
    }
}
