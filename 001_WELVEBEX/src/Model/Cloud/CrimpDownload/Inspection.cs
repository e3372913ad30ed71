/*
 * Inspection as read from JSON in the download model; unlike the upload Inspection it also carries
 * user, creation and id fields.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpDownload
{
    public class Inspection
    {
        [JsonProperty("UserId")]
        public string UserId { get; set; }

        [JsonProperty("UserName")]
        public string UserName { get; set; }

        [JsonProperty("Created")]
        public string Created { get; set; }

        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Nullable, so a missing or null JSON value stays null rather than becoming false.
        /// </summary>
        [JsonProperty("IsApproved")]
        public bool? IsApproved { get; set; }
    }
}
