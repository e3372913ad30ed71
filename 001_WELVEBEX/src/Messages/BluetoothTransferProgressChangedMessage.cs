/*
 * Carries a BTProgress value in a message that subscribers recognise by its MessageName constant.
 */
using WELVEBEX.Model;

namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast Bluetooth transfer progress.
    /// </summary>
    public class BluetoothTransferProgressChangedMessage
    {
        public const string MessageName = @"BluetoothTransferProgressChangedMessage";

        public BTProgress Progress { get; set; }

        public BluetoothTransferProgressChangedMessage(BTProgress progress)
        {
            // Stores the reference it is given, with no null check.
            Progress = progress;
        }
    }
}
