using System;

namespace WELVEBEX.BTCommunication
{
    /// <summary>
    /// The services and characteristics a tool offers, and the cipher of the link's message bodies
    /// (see Command.cs).
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// A scan lists only devices that advertise one of these services.
        /// </summary>
        public Guid[] Services { get; set; }
        public Guid GenericAccessServiceID { get; set; }
        public Guid DeviceInformationServiceID { get; set; }
        public Guid OpenLinkServiceID { get; set; }
        public Guid CustomOpenLinkDataCharactID { get; set; }
        public Guid DeviceNameCharactID { get; set; }
        public Guid FWRevisionStringCharactID { get; set; }
        public bool NeedEncryption { get; set; }
        /// <summary>
        /// (data, password) to plain data; the password is the tool's 16-byte id.
        /// </summary>
        public Func<byte[], byte[], byte[]> DecryptionFunc { get; set; }
        public Func<byte[], byte[], byte[]> EncryptionFunc { get; set; }
        public string UnknownBLEDeviceDefaultName { get; set; }
    }
}
