/*
 * Job as read from JSON, with its nested Site, identifiers, name and a completion flag.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpDownload
{
    public class Job
    {
        [JsonProperty("Site")]
        public Site Site { get; set; }

        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("IsCompleted")]
        public bool IsCompleted { get; set; }
    }
}
