/*
 * Three-state checksum result; Undefined is first, so it is the zero default.
 */
namespace WELVEBEX.BTCommunication
{
    public enum ChecksumStatus
    {
        Undefined,
        Verified,
        Incorrect
    }
}
