/*
 * Maps downloaded cloud measurements to local SQLite rows. Translate builds one Crimp for a given
 * work id and looks up its connection type by matching the type's description against the supplied
 * crimp type list. TranslateInspections builds the inspection rows once the crimp's database id is
 * known. Every nested cloud value is read with null propagation, so missing parts become null or
 * zero instead of throwing, and all dates go through one invariant-culture parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WELVEBEX.Model.Cloud.CrimpDownload;
using WELVEBEX.Model.Sqlite;
using Inspection = WELVEBEX.Model.Sqlite.Inspection;

namespace WELVEBEX.Model.Translators
{
    /// <summary>
    /// A downloaded measurement as a stored crimp of the given work, and its inspections. The
    /// cloud's values are kept in the Old* columns as well, so later edits can be told apart.
    /// </summary>
    public static class Cloud2DBCrimpTranslator
    {
        /// <summary>
        /// crimpTypes should be the full local list. A missing connection, or a description
        /// matching no type, gives TypeID 0, and an absent AF or pressure also gives 0. An absent
        /// torque stays null, so OldTorque records that the cloud sent none.
        /// </summary>
        public static Crimp Translate(Measurement measurement, int workID, IList<CrimpType> crimpTypes)
        {
            return new Crimp()
            {
                SN = measurement.Connection?.SerialNumber,
                IsFromCloud = true,
                TypeID = crimpTypes.FirstOrDefault(t => t.Description == measurement.Connection?.Type)?.ID ?? 0,
                Size = measurement.Connection?.Size?.Value,
                SizeUnit = measurement.Connection?.Size?.Unit,
                ToolID = measurement.ToolId,
                AF = measurement.FinalDiameter?.Value ?? 0,
                PreasurePSI = measurement.Pressure?.Value ?? 0,
                Timestamp = ParseDate(measurement.Installed),
                WorkID = workID,
                Torque = measurement.Torque?.Value,
                OldTorque = measurement.Torque?.Value,
                Location = measurement.CrimpLocation,
                OldLocation = measurement.CrimpLocation,
                Notes = measurement.Notes,
                OldNotes = measurement.Notes,
                IsGood = measurement.IsMountSuccessfull,
                CreatedBy = measurement.CreatedBy?.Name
            };
        }

        /// <summary>
        /// crimpID must be the saved crimp's id, so call this only after the crimp row has been
        /// stored.
        /// </summary>
        public static List<Inspection> TranslateInspections(Measurement measurement, int crimpID)
        {
            // A null inspection array yields an empty list rather than an exception.
            return (measurement.Inspections ?? new Cloud.CrimpDownload.Inspection[0]).Select(i => new Inspection()
            {
                CrimpID = crimpID,
                Comment = i.Comment,
                IsApproved = i.IsApproved,
                UserId = i.UserId,
                UserName = i.UserName,
                Created = ParseDate(i.Created)
            }).ToList();
        }

        static DateTime ParseDate(string date)
        {
            // Parses in invariant culture, treating text without a zone as UTC and converting text
            // with a zone to UTC. Null, empty or unparsable text gives DateTime.MinValue.
            return DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime result)
                ? result : DateTime.MinValue;
        }
    }
}
