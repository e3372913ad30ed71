/*
 * Describes one crimp measurement to be sent as JSON, using the same CrimpBase types as the
 * download form. It has no CreatedBy or UpdatedBy, and each of its inspections carries only a
 * comment and an approval flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using WELVEBEX.Model.Cloud.CrimpBase;

namespace WELVEBEX.Model.Cloud.CrimpUpload
{
    public class Measurement
    {
        [JsonProperty("Connection")]
        public Connection Connection { get; set; }

        [JsonProperty("ToolId")]
        public string ToolId { get; set; }

        [JsonProperty("CrimpLocation")]
        public string CrimpLocation { get; set; }

        [JsonProperty("Notes")]
        public string Notes { get; set; }

        [JsonProperty("IsMountSuccessfull")]
        public bool IsMountSuccessfull { get; set; }

        [JsonProperty("Installed")]
        public string Installed { get; set; }

        [JsonProperty("FinalDiameter")]
        public FinalDiameter FinalDiameter { get; set; }

        [JsonProperty("Pressure")]
        public Pressure Pressure { get; set; }

        [JsonProperty("Torque")]
        public Torque Torque { get; set; }

        /// <summary>
        /// A List here, where the download form uses an array, so inspections can be added while
        /// the upload is being built.
        /// </summary>
        [JsonProperty("Inspections")]
        public List<Inspection> Inspections { get; set; }
    }
}
