/*
 * Carries the outcome of a login attempt, with an error type and an optional HTTP status and
 * message.
 */
using System.Net;

namespace WELVEBEX.Data.CustomResults
{
    public class LoginResult
    {
        public bool IsSuccessful { get; set; }
        public LoginError ErrorType { get; set; }

        public HttpStatusCode? HttpCode { get; set; }
        public string HttpErrorMessage { get; set; }
    }



}
