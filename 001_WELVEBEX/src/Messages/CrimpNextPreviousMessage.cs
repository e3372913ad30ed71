namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast "Next/Previous crimp messages."
    /// </summary>
    public class CrimpNextPreviousMessage
    {
        /// <summary>
        /// Key that subscribers match on when they subscribe.
        /// </summary>
        public const string MessageName = @"CrimpNextPreviousMessage";

        /// <summary>
        /// If false then broadcast "Previous crimp" message. If true then broadcast "Next crimp" message.
        /// </summary>
        public bool NextPrevious { get; set; }

        /// <summary>
        /// Pass true to move to the next crimp and false to move to the previous one.
        /// </summary>
        public CrimpNextPreviousMessage(bool nextPrevious)
        {
            NextPrevious = nextPrevious;
        }
    }
}
