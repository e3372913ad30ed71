/*
 * Describes a crimp connection by serial number, type and a nested ConductorSize, bound to JSON
 * through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpBase
{
    public class Connection
    {
        [JsonProperty("SerialNumber")]
        public string SerialNumber { get; set; }
        
        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("Size")]
        public ConductorSize Size { get; set; }
    }
}
