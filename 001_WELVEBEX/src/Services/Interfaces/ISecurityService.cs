/*
 * Declares Init, Dec and Enc; Dec and Enc each map data bytes and passwordX bytes to bytes.
 */
namespace WELVEBEX.Services.Interfaces
{
    public interface ISecurityService
    {
        void Init();
        byte[] Dec(byte[] bytesToBeDecrypted, byte[] passwordX);
        byte[] Enc(byte[] bytesToBeEnc, byte[] passwordX);
    }
}
