/*
 * Kinds of legal document the app can show: licenses, EULA and privacy notice.
 */
namespace WELVEBEX.Data
{
    public enum DocumentFileType
    {
        Licenses,
        Eula,
        PrivacyNotice        
    }
}
