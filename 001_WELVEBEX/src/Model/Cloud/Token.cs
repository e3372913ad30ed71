/*
 * Token fields bound from snake_case JSON names; ExpiresIn is kept as a string, not a number.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud
{
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
