/*
 * Declares one method returning the user agent as a string.
 */
namespace WELVEBEX.Services.Interfaces
{
    public interface IUserAgentService
    {
        string GetUserAgent();
    }
}
