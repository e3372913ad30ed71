/*
 * Id and name pair that the download Measurement uses for CreatedBy and UpdatedBy.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpDownload
{
    public class Installer
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
