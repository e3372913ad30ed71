/*
 * Wraps one HttpClient whose base address is fixed in the constructor. The two token fields are
 * shared by every call. Send builds each message from a factory so it can be rebuilt for the
 * retry, and passes it to SendOnce. SendOnce adds the bearer header and turns the outcome or any
 * exception into metadata. Read then deserializes successful bodies. RequestToken stores new
 * tokens before its callers or subscribers see the result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WELVEBEX.Model.Cloud;
using WELVEBEX.Model.Cloud.JobsResponseJsonTypes;
using WELVEBEX.Model.Cloud.UserResponseJsonTypes;
using WELVEBEX.Services.Interfaces;
using CrimpDownload = WELVEBEX.Model.Cloud.CrimpDownload;
using CrimpUpload = WELVEBEX.Model.Cloud.CrimpUpload;

namespace WELVEBEX.Services
{
    /// <summary>
    /// Client of the cloud REST API. No call throws for a network or HTTP failure: the outcome comes
    /// back in HttpResponseMetadata (status code, success and the raw response body). Authenticated
    /// calls carry the bearer token; a 401 refreshes the token once and sends the request again.
    /// </summary>
    public class HttpService : IHttpService
    {
        public delegate void OauthTokenChangedEventHandler(Token token);

        /// <summary>
        /// Raised after a successful token request, unless the caller asked to suppress
        /// notifications.
        /// </summary>
        public event OauthTokenChangedEventHandler OauthTokenChanged;

        public string ServiceBaseUrl { get; private set; }

        /// <summary>
        /// One client serves the whole lifetime of the service, so every request shares its
        /// connections and base address.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();
        private string _accessToken;
        private string _refreshToken;

        public HttpService(string serviceBaseUrl)
        {
            // CLOUD_SERVICE_URL, when set, wins over the built-in address.
            var url = Environment.GetEnvironmentVariable("CLOUD_SERVICE_URL");
            // An empty variable counts as unset. Trimming and re-adding one slash matters because,
            // without a trailing slash, a relative path would replace the base's last segment
            // instead of extending it.
            ServiceBaseUrl = string.IsNullOrEmpty(url) ? serviceBaseUrl : url;
            // The base URL may come without a trailing slash; requests use paths relative to it.
            if (ServiceBaseUrl != null)
                _client.BaseAddress = new Uri(ServiceBaseUrl.TrimEnd('/') + "/");
        }

        /// <summary>
        /// Stores the tokens that later authorized requests and RefreshAccessToken read.
        /// </summary>
        public void SetTokenData(string accessToken, string refreshToken, string expiresIn)
        {
            _accessToken = accessToken;
            _refreshToken = refreshToken;
        }

        public async Task<bool> IsServerConnetion()
        {
            // Sent without a bearer token and without the 401 retry. It returns true only for a
            // 2xx answer, so a reachable server that replies with an error also reads as no
            // connection.
            return (await SendOnce(new HttpRequestMessage(HttpMethod.Get, "api/Diagnostic"), false)).IsSuccess;
        }

        public async Task<AuthorizeResponse> Authorize(string userName, string accessCode, bool suppressOauthNotifications = false)
        {
            // On success the new tokens are stored before IsAuthorized is returned. A failed
            // request leaves the old tokens in place.
            var response = await RequestToken(new Dictionary<string, string> { { "grant_type", "password" }, { "username", userName }, { "password", accessCode } }, suppressOauthNotifications);
            return new AuthorizeResponse { IsAuthorized = response.IsSuccess, HttpResponse = response };
        }

        public async Task<bool> RefreshAccessToken(bool suppressOauthNotifications = false)
        {
            // The result is the response's success after Read, which clears that success when the
            // body is not valid JSON.
            return (await RequestToken(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", _refreshToken } }, suppressOauthNotifications)).IsSuccess;
        }

        public async Task<GetUserResponse> GetUser()
        {
            var response = await Send(() => new HttpRequestMessage(HttpMethod.Get, "api/User"));
            return new GetUserResponse { User = Read<User>(response), HttpResponse = response };
        }

        /// <summary>
        /// Jobs is an empty list, never null, when the request fails.
        /// </summary>
        public async Task<GetJobsResponse> GetJobs()
        {
            var response = await Send(() => new HttpRequestMessage(HttpMethod.Get, "api/Jobs"));
            // A body of JSON null also gives the empty list.
            return new GetJobsResponse { Jobs = Read<List<Job>>(response) ?? new List<Job>(), HttpResponse = response };
        }

        public async Task<bool> PostWorkSet(CrimpUpload.WorkSet set)
        {
            // Serialized once, outside the factory, so the retry after a refresh sends the same
            // JSON in a fresh message.
            var json = JsonConvert.SerializeObject(set);
            return (await Send(() => new HttpRequestMessage(HttpMethod.Post, "api/WorkSet") { Content = new StringContent(json, Encoding.UTF8, "application/json") })).IsSuccess;
        }

        public async Task<bool> PostPicture(MultipartFormDataContent pictureContent)
        {
            return (await Send(() => new HttpRequestMessage(HttpMethod.Post, "api/Picture") { Content = pictureContent })).IsSuccess;
        }

        /// <summary>
        /// Null when the request fails.
        /// </summary>
        public async Task<IList<CrimpDownload.WorkSet>> GetMeasurements(string jobID = null)
        {
            // The job id is escaped, so characters such as & or spaces stay inside the query
            // value.
            var path = jobID == null ? "api/Measurements" : "api/Measurements?jobId=" + Uri.EscapeDataString(jobID);
            return Read<List<CrimpDownload.WorkSet>>(await Send(() => new HttpRequestMessage(HttpMethod.Get, path)));
        }

        /// <summary>
        /// Posts without a bearer header and without the 401 retry, so a token request never
        /// triggers another token request.
        /// </summary>
        private async Task<HttpResponseMetadata> RequestToken(Dictionary<string, string> form, bool suppressOauthNotifications)
        {
            var response = await SendOnce(new HttpRequestMessage(HttpMethod.Post, "token") { Content = new FormUrlEncodedContent(form) }, false);
            // A failed request or an unreadable body gives null, and the stored tokens and
            // subscribers are then left untouched.
            var token = Read<Token>(response);
            if (token != null)
            {
                // Tokens are stored before subscribers run, so a handler that sends a request
                // already uses the new token.
                SetTokenData(token.AccessToken, token.RefreshToken, token.ExpiresIn);
                if (!suppressOauthNotifications)
                    OauthTokenChanged?.Invoke(token);
            }
            return response;
        }

        private async Task<HttpResponseMetadata> Send(Func<HttpRequestMessage> request)
        {
            // The factory is called again for the retry, because an HttpRequestMessage that has
            // been sent cannot be sent a second time.
            var response = await SendOnce(request(), true);
            // The refresh runs only after a 401, and at most once per call. If it fails, the
            // original 401 metadata is returned. Example: a 401, then a successful refresh, then a
            // 200 returns the 200.
            if (response.StatusCode == HttpStatusCode.Unauthorized && await RefreshAccessToken())
                response = await SendOnce(request(), true);
            return response;
        }

        private async Task<HttpResponseMetadata> SendOnce(HttpRequestMessage request, bool authorized)
        {
            var metadata = new HttpResponseMetadata();
            try
            {
                // Before any token is known, the request goes out without an Authorization header.
                if (authorized && _accessToken != null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                using (var response = await _client.SendAsync(request))
                {
                    // Set as soon as any response arrives, whatever its status. This separates a
                    // server error from no server at all.
                    metadata.IsServerConnection = true;
                    metadata.StatusCode = response.StatusCode;
                    metadata.IsSuccess = response.IsSuccessStatusCode;
                    // The body is read for failed responses too, so ResponseMsg also holds the
                    // server's error text.
                    metadata.ResponseMsg = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception)
            {
                // No server reached: IsServerConnection and IsSuccess stay false and there is no body.
            }
            return metadata;
        }

        /// <summary>
        /// The body of a successful response as T; null (and the response marked failed) when it
        /// cannot be read.
        /// </summary>
        private static T Read<T>(HttpResponseMetadata response) where T : class
        {
            try
            {
                // A failed response is never parsed, so its error body never reaches the
                // deserializer.
                return response.IsSuccess ? JsonConvert.DeserializeObject<T>(response.ResponseMsg) : null;
            }
            catch (JsonException)
            {
                // Marks the caller's metadata as failed, so an IsSuccess check made after Read
                // sees an unreadable body as a failure.
                response.IsSuccess = false;
                return null;
            }
        }
    }
}
