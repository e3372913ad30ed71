/*
 * Copies a stored Crimp into a CrimpViewModel field by field and renames columns for the screens:
 * SN becomes SerialNumber, PreasurePSI becomes Pressure, Torque becomes TorqueImperial and IsGood
 * becomes CrimpResult. The inspection list is taken as passed in, not queried here.
 */
using System.Collections.Generic;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.ViewModel;

namespace WELVEBEX.Model.Translators
{
    /// <summary>
    /// A stored crimp with its inspections (newest first) as the screens show it.
    /// </summary>
    public static class DB2ModelCrimpTranslator
    {
        /// <summary>
        /// A null OldTorque, or blank OldLocation or OldNotes text, sets the matching IsCloud…Empty
        /// flag. For example, a crimp downloaded without torque has a null OldTorque, so
        /// IsCloudTorqueEmpty is true. Model2DBCrimpTranslator never fills the Old columns, so rows
        /// saved through it get all three flags.
        /// </summary>
        public static CrimpViewModel Translate(Crimp crimp, List<InspectionViewModel> inspections)
        {
            return new CrimpViewModel()
            {
                DbID = crimp.ID,
                SerialNumber = crimp.SN,
                IsFromCloud = crimp.IsFromCloud,
                ConnectionTypeID = crimp.TypeID,
                ConnectorSize = crimp.Size,
                ConnectorSizeUnit = crimp.SizeUnit,
                ToolID = crimp.ToolID,
                AF = crimp.AF,
                Pressure = crimp.PreasurePSI,
                CrimpDate = crimp.Timestamp,
                TorqueImperial = crimp.Torque,
                Location = crimp.Location,
                Notes = crimp.Notes,
                CrimpResult = crimp.IsGood,
                Comment = crimp.Comment,
                IsApproved = crimp.IsApproved,
                CreatedBy = crimp.CreatedBy,
                IsCloudTorqueEmpty = !crimp.OldTorque.HasValue,
                IsCloudLocationEmpty = string.IsNullOrWhiteSpace(crimp.OldLocation),
                IsCloudNotesEmpty = string.IsNullOrWhiteSpace(crimp.OldNotes),
                LastInspections = inspections
            };
        }
    }
}
