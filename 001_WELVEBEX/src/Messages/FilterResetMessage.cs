namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast filter reset.
    /// </summary>
    public class FilterResetMessage
    {
        /// <summary>
        /// Has no payload. Receiving it is the signal.
        /// </summary>
        public const string MessageName = @"FilterResetMessage";
    }
}
