/*
 * Maps a SQLite work set and its crimps to the upload model. It builds one Measurement per crimp,
 * in the crimps' order, and looks each crimp's type description up in the given type list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.Data;
using WELVEBEX.Model.Cloud.CrimpBase;
using WELVEBEX.Model.Cloud.CrimpUpload;
using SqliteWorkSet = WELVEBEX.Model.Sqlite.WorkSet;
using CrimpType = WELVEBEX.Model.Sqlite.CrimpType;

namespace WELVEBEX.Model.Translators
{
    /// <summary>
    /// A stored work set as the cloud's upload body. Values are sent in the imperial units they
    /// are stored in; Installed is the crimp's UTC time in round-trip format, which the download
    /// gives back.
    /// </summary>
    public static class DB2CloudWorkSetTranslator
    {
        /// <summary>
        /// workSet.WorkData and workSet.Crimps must be set. crimpTypes is searched once per crimp,
        /// and an unknown TypeID gives a null Type instead of an error.
        /// </summary>
        public static WorkSet Translate(SqliteWorkSet workSet, IList<CrimpType> crimpTypes)
        {
            // Each measurement carries exactly one Inspection, built from the crimp's Comment and
            // IsApproved. AF and pressure are always sent, while a null Torque is left out.
            return new WorkSet()
            {
                JobId = workSet.WorkData.JobID,
                Measurements = workSet.Crimps.Select(c => new Measurement()
                {
                    Connection = new Connection()
                    {
                        SerialNumber = c.SN,
                        Type = crimpTypes.FirstOrDefault(t => t.ID == c.TypeID)?.Description,
                        Size = new ConductorSize() { Value = c.Size, Unit = c.SizeUnit }
                    },
                    ToolId = c.ToolID,
                    CrimpLocation = c.Location,
                    Notes = c.Notes,
                    IsMountSuccessfull = c.IsGood,
                    Installed = DateTime.SpecifyKind(c.Timestamp, DateTimeKind.Utc).ToString("o"),
                    FinalDiameter = new FinalDiameter() { Value = c.AF, Unit = Units.FinalDiameter.UnitImperial },
                    Pressure = new Pressure() { Value = c.PreasurePSI, Unit = Units.Pressure.UnitImperial },
                    Torque = c.Torque.HasValue ? new Torque() { Value = c.Torque.Value, Unit = Units.Torque.UnitImperial } : null,
                    Inspections = new List<Inspection>() { new Inspection() { Comment = c.Comment, IsApproved = c.IsApproved } }
                }).ToList()
            };
        }
    }
}
