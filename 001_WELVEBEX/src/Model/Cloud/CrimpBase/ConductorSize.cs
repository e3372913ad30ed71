/*
 * Conductor size with its unit; Value is a string, unlike the double values in FinalDiameter,
 * Pressure and Torque.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.CrimpBase
{
    public class ConductorSize
    {
        [JsonProperty("Value")]
        public string Value { get; set; }

        [JsonProperty("Unit")]
        public string Unit { get; set; }
    }
}
