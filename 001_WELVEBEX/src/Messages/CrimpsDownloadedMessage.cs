namespace WELVEBEX.Messages
{
    /// <summary>
    /// Message to broadcast information about Crimps been downloaded.
    /// </summary>
    public class CrimpsDownloadedMessage
    {
        /// <summary>
        /// Subscribers must use this constant rather than the class name.
        /// </summary>
        public const string MessageName = @"CrimpsUploadedMessage";
    }
}
