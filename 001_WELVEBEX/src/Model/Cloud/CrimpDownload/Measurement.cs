/*
 * Describes one downloaded crimp measurement as bound from JSON: its Connection, tool, location,
 * notes, mount outcome, the Installed string and the FinalDiameter, Pressure and Torque readings
 * built from the CrimpBase types. It also carries an Inspections array and Installer records for
 * CreatedBy and UpdatedBy, none of which appear in the upload Measurement.
 */
using Newtonsoft.Json;
using WELVEBEX.Model.Cloud.CrimpBase;

namespace WELVEBEX.Model.Cloud.CrimpDownload
{
    public class Measurement
    {
        /// <summary>
        /// Stays null when the JSON omits this property, so callers should check it before
        /// iterating.
        /// </summary>
        [JsonProperty("Inspections")]
        public Inspection[] Inspections { get; set; }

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

        [JsonProperty("CreatedBy")]
        public Installer CreatedBy { get; set; }

        [JsonProperty("UpdatedBy")]
        public Installer UpdatedBy { get; set; }
    }
}
