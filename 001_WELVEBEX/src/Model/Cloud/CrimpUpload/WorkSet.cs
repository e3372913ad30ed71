/*
 * Upload envelope that names a job by JobId and lists its measurements.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace WELVEBEX.Model.Cloud.CrimpUpload
{
    public class WorkSet
    {
        [JsonProperty("JobId")]
        public string JobId { get; set; }

        /// <summary>
        /// Getter-only and fixed to "Create", so every serialized WorkSet sends that command type.
        /// </summary>
        [JsonProperty("CommandType")]
        public string CommandType
        {
            get
            {
                return "Create";
            }
        }

        [JsonProperty("Measurements")]
        public List<Measurement> Measurements { get; set; }
    }
}
