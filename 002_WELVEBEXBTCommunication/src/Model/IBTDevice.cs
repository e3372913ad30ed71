/*
 * Contract that wraps a Plugin.BLE device with its name and address, a test-device flag, the
 * service and characteristics used to reach it, and an async Connect.
 */
using WELVEBEX.BTCommunication;
using Plugin.BLE.Abstractions.Contracts;
using System.Threading.Tasks;

namespace WELVEBEX.BTCommunication.Model
{
    public interface IBTDevice 
    {
        string DeviceName { get; }
        string DeviceAddr { get; }
        bool IsTestDevice { get; }
        IDevice Device { get; set; }
        IService OpenLinkService { get; set; }
        ICharacteristic OpelLinkCharacteristic { get; }
        ICharacteristic DeviceNameCharacteristic{ get; }
        Task Connect();        
        /// <summary>
        /// Nullable, so an implementation can report that no coin-cell voltage is known.
        /// </summary>
        int? CoinCellVoltage { get; }
    }

      
}
