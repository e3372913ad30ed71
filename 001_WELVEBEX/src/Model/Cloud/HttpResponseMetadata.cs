/*
 * Summarizes an HTTP outcome: status code, success flag, response message and a server-connection
 * flag.
 */
using System.Net;

namespace WELVEBEX.Model.Cloud
{
    public sealed class HttpResponseMetadata
    {
        public HttpStatusCode StatusCode { get; set; }
        public bool IsSuccess { get; set; }
        public string ResponseMsg { get; set; }
        public bool IsServerConnection { get; set; }
    }
}
