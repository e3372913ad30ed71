/*
 * Carries two menu-hiding flags in a message identified by MessageName; the filter-menu flag
 * defaults to true.
 */
namespace WELVEBEX.Messages
{
    internal class HideMenuMessage
    {
        public const string MessageName = @"HideMenuMessage";

        public bool IsHideMenusRequested { get; set; }
        public bool IsHideFilterMenuRequested { get; set; }

        /// <summary>
        /// A call with one argument also asks for the filter menu to be hidden.
        /// </summary>
        public HideMenuMessage(bool isHideMenusRequested, bool isHideFilterMenuRequested = true)
        {
            IsHideMenusRequested = isHideMenusRequested;
            IsHideFilterMenuRequested = isHideFilterMenuRequested;
        }
    }
}
