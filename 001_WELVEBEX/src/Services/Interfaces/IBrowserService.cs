/*
 * Opens the given URI in a browser.
 */
namespace WELVEBEX.Services.Interfaces
{
    public interface IBrowserService
    {
        void OpenURI(string uri);
    }
}
