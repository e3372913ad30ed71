using System;
using System.Text;
using Newtonsoft.Json;
using WELVEBEX.Data;

namespace WELVEBEX.Model
{
    /// <summary>
    /// The signed-in user (or the offline user) with the cloud tokens and the current work. It is
    /// stored as base64 of its JSON, since the properties store keeps only plain values.
    /// </summary>
    public class UserSession
    {
        public string Username { get; set; }
        public Role Role { get; set; }
        public bool IsOffline { get; set; }
        public int? InstallerWorkID { get; set; }

        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TokenExpiresIn { get; set; }
        public DateTime ValidUntil { get; set; }

        public string ToBase64()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this)));
        }

        public static UserSession FromBase64(string base64)
        {
            return JsonConvert.DeserializeObject<UserSession>(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
        }
    }
}
