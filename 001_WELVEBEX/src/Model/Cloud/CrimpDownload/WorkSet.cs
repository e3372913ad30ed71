/*
 * Top-level download unit: one Job together with its array of Measurements.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpDownload
{
    public class WorkSet
    {
        [JsonProperty("Job")]
        public Job Job { get; set; }

        [JsonProperty("Measurements")]
        public Measurement[] Measurements { get; set; }
    }
}
