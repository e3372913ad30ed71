using System;

namespace WELVEBEX.LEBT
{
    // Various constant GUIDS used between the LE peripheral (server) and the central (client)
    public static class BTConstants
    {
        // Characteristic Define
        public static readonly Guid CustomOpenLinkDataCharactID = new Guid("80C7B47E-0D04-44D9-9FA7-245E83C4FC66");

        // GAP Service/Characteristic Defines
        public static readonly Guid DeviceNameCharactID = new Guid("00002a00-0000-1000-8000-00805f9b34fb");

        // Device Information Service/Characteristic Defines
        public static readonly Guid FWRevisionStringCharactID = new Guid("00002a26-0000-1000-8000-00805f9b34fb");

        /// <summary>
        /// Standard 16-bit Generic Access service 0x1800 expanded into the Bluetooth base UUID, the
        /// service holding the device name characteristic.
        /// </summary>
        public static readonly Guid GenericAccessServiceID = new Guid("00001800-0000-1000-8000-00805f9b34fb");
        /// <summary>
        /// Standard Device Information service 0x180A in the same base UUID form, the service
        /// expected to hold the firmware revision characteristic.
        /// </summary>
        public static readonly Guid DeviceInformationServiceID = new Guid("0000180a-0000-1000-8000-00805f9b34fb");

        // Custom Opening Service Define
        public static readonly Guid OpenLinkServiceID = new Guid("A3E68A83-4C4D-4778-BD0A-829FB434A7A1");
    }
}
