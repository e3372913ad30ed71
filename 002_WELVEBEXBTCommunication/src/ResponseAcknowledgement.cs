namespace WELVEBEX.BTCommunication
{
    public enum ResponseAcknowledgement
    {
        /// <summary>
        /// Evaluates to 0, the enum default. The codes below run from 128 (ACK_NODATA) to 134
        /// (ERROR).
        /// </summary>
        Undefined           = 255 - 255,
        ACK_NODATA          = 255 - 127,
        ACK_WITHDATA        = 255 - 126,
        NAK_NODATA          = 255 - 125,
        NAK_WITHDATA        = 255 - 124,
        QUEUED_NODATA       = 255 - 123,
        QUEUED_WITHDATA     = 255 - 122,
        ERROR               = 255 - 121
    }
}
