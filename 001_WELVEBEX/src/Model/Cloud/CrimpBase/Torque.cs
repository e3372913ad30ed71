/*
 * Torque reading as a double value with its unit, for JSON.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpBase
{
    public class Torque
    {
        [JsonProperty("Value")]
        public double Value { get; set; }

        [JsonProperty("Unit")]
        public string Unit { get; set; }
    }
}
