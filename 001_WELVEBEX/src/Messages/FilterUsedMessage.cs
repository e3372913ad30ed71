namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast changed filter pharse.
    /// </summary>
    public class FilterUsedMessage
    {
        /// <summary>
        /// Key that subscribers match on when they subscribe.
        /// </summary>
        public const string MessageName = @"FilterUsedMessage";

        /// <summary>
        /// The phrase is passed on as given. Empty or null is not handled here.
        /// </summary>
        public string FilterPhrase { get; set; }

        public FilterUsedMessage(string filterPhrase)
        {
            FilterPhrase = filterPhrase;
        }
    }
}
