using System;
using WELVEBEX.DateModel;

namespace WELVEBEX.Model
{
    /// <summary>
    /// A tool row in the tool list: the tool view model with its address and coin-cell reading.
    /// </summary>
    public class BTDevice : ToolViewModel
    {
        public string DeviceAddr { get; private set; }
        public int? CoinCellVoltage { get; private set; }

        public BTDevice(Guid id, string name, int? coinCellVoltage, string deviceAddr, bool connected)
            : base(id, name, connected)
        {
            CoinCellVoltage = coinCellVoltage;
            DeviceAddr = deviceAddr;
        }
    }

    /// <summary>
    /// The row of the simulated tool, connected without Bluetooth.
    /// </summary>
    public class BTTestDevice : BTDevice
    {
        public BTTestDevice(Guid id, string name, int? coinCellVoltage, string deviceAddr, bool connected)
            : base(id, name, coinCellVoltage, deviceAddr, connected)
        {
        }
    }
}
