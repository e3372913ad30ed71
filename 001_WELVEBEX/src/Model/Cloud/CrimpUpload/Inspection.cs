/*
 * Upload form of an inspection: only a comment and a nullable approval flag.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpUpload
{
    public class Inspection
    {
        [JsonProperty("Comment")]
        public string Comment { get; set; }

        [JsonProperty("IsApproved")]
        public bool? IsApproved { get; set; }
    }
}
