using WELVEBEX.Model;

namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast that device has been disconnected.
    /// </summary>
    public class DeviceDisconnectedMessage
    {
        /// <summary>
        /// Subscribers must use this constant rather than the class name.
        /// </summary>
        public const string MessageName = @"DeviceConnectedMessage";
        
        public BTDevice Device { get; set; }

        public DeviceDisconnectedMessage(BTDevice device)
        {
            Device = device;
        }
    }
}
