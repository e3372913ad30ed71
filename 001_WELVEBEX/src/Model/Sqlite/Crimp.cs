/*
 * Holds one crimp as a SQLite row. The cloud upload sends AF, PreasurePSI and Torque as they
 * stand, labelled with imperial units, and it sends Timestamp as UTC.
 */
using System;
using SQLite.Net.Attributes;

namespace WELVEBEX.Model.Sqlite
{
    /// <summary>
    /// One crimp as the tool recorded it, with the installer's edits beside the values that came
    /// from the cloud (the Old* columns).
    /// </summary>
    public class Crimp : IDateUploaded
    {
        /// <summary>
        /// SQLite assigns this key when the row is inserted.
        /// </summary>
        [AutoIncrement]
        [PrimaryKey]
        public int ID { get; set; }

        public string SN { get; set; }
        public bool IsFromCloud { get; set; }
        /// <summary>
        /// Matches CrimpType.ID. The upload sends that type's Description, or null when no type has
        /// this ID.
        /// </summary>
        public int TypeID { get; set; }
        public string Size { get; set; }
        public string SizeUnit { get; set; }
        public string ToolID { get; set; }
        public double AF { get; set; }
        public double PreasurePSI { get; set; }
        /// <summary>
        /// The upload marks this value as UTC whatever its stored Kind, so it must already hold UTC
        /// time.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public int WorkID { get; set; }
        /// <summary>
        /// Null when no torque was entered; the upload then sends no Torque object at all.
        /// </summary>
        public double? Torque { get; set; }
        public double? OldTorque { get; set; }
        public string Location { get; set; }
        public string OldLocation { get; set; }
        public string Notes { get; set; }
        public string OldNotes { get; set; }
        public bool IsGood { get; set; }
        public DateTime? DateUploaded { get; set; }
        public bool IsArchived { get; set; }
        public string Comment { get; set; }
        public bool? IsApproved { get; set; }
        public string CreatedBy { get; set; }
    }
}
