/*
 * Pairs an authorization result with metadata about the HTTP response.
 */
namespace WELVEBEX.Model.Cloud
{
    public class AuthorizeResponse
    {
        public bool IsAuthorized { get; set; }
        public HttpResponseMetadata HttpResponse { get; set; }
    }
}
