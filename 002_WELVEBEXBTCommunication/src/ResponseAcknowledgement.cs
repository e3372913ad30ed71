/*
 * Response acknowledgement codes from 128 to 134, with Undefined as zero.
 */
namespace WELVEBEX.BTCommunication
{
    public enum ResponseAcknowledgement
    {
        Undefined           = 0,
        /// <summary>
        /// From here to QUEUED_WITHDATA, even codes carry no data and odd codes carry data.
        /// </summary>
        ACK_NODATA          = 128,
        ACK_WITHDATA        = 129,
        NAK_NODATA          = 130,
        NAK_WITHDATA        = 131,
        QUEUED_NODATA       = 132,
        QUEUED_WITHDATA     = 133,
        ERROR               = 134
    }
}
