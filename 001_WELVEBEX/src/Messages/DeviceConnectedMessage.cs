using WELVEBEX.Model;

namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast that device has been connected.
    /// </summary>
    public class DeviceConnectedMessage
    {
        /// <summary>
        /// Key that subscribers match on when they subscribe.
        /// </summary>
        public const string MessageName = @"DeviceConnectedMessage";
        
        public BTDevice Device { get; set; }

        public DeviceConnectedMessage(BTDevice device)
        {
            Device = device;
        }
    }
}
