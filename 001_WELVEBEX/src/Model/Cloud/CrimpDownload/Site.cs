/*
 * Site nested in a downloaded Job: id, name and a completion flag, bound from JSON.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpDownload
{
    public class Site
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("IsCompleted")]
        public bool IsCompleted { get; set; }
    }
}
