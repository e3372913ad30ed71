/*
 * Payload types sent through MessagingCenter. Each has a MessageName constant that senders and
 * subscribers pass as the message key, and its constructor sets the data it carries;
 * CrimpsUploadedMessage carries none.
 */
using System.Collections.Generic;

using WELVEBEX.ViewModel;

namespace WELVEBEX.Messages
{
    /// <summary>
    /// Internal, unlike the others, so it can be used only within this assembly.
    /// </summary>
    internal class ShowHideOverlayMessage
    {
        public const string MessageName = "ShowHideOverlayMessage";

        public bool ShowHideOverlay { get; set; }

        public ShowHideOverlayMessage(bool showHideOverlay)
        {
            ShowHideOverlay = showHideOverlay;
        }
    }

    public class CrimpRetrievedMessage
    {
        public const string MessageName = "CrimpRetrievedMessage";

        public IList<CrimpViewModel> Crimps { get; set; }

        public CrimpRetrievedMessage(IList<CrimpViewModel> crimps)
        {
            Crimps = crimps;
        }
    }

    public class CrimpsUploadedMessage
    {
        public const string MessageName = "CrimpsUploadedMessage";

        public CrimpsUploadedMessage()
        {
        }

    }

    /// <summary>
    /// Bundles the updated crimp, whether it was closed and a change count into one message, so
    /// subscribers receive them together.
    /// </summary>
    public class CrimpUpdatedMessage
    {
        public const string MessageName = "CrimpUpdatedMessage";

        public CrimpViewModel Crimp { get; set; }
        public bool IsClosed { get; set; }
        public int CountChanges { get; set; }

        public CrimpUpdatedMessage(CrimpViewModel crimp, bool isClosed, int countChanges)
        {
            Crimp = crimp;
            IsClosed = isClosed;
            CountChanges = countChanges;
        }
    }

    public class CrimpSelectedMessage
    {
        public const string MessageName = "CrimpSelectedMessage";
        public CrimpViewModel Crimp { get; set; }

        public CrimpSelectedMessage(CrimpViewModel crimp)
        {
            Crimp = crimp;
        }
    }

}
