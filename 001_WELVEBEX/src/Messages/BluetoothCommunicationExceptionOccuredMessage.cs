using System;

namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast exception occured while trying to communicate with BTDevice.
    /// </summary>
    public class BluetoothCommunicationExceptionOccuredMessage
    {
        /// <summary>
        /// Key that subscribers match on when they subscribe.
        /// </summary>
        public const string MessageName = @"BluetoothCommunicationExceptionOccuredMessage";

        public Exception ExceptionReceived { get; set; }

        /// <summary>
        /// Wraps the exception raised during device communication so it can be broadcast.
        /// </summary>
        public BluetoothCommunicationExceptionOccuredMessage(Exception ex)
        {
            ExceptionReceived = ex;
        }
    }
}
