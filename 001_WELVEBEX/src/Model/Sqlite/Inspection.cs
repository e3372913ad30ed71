/*
 * SQLite row for an inspection, tied to a crimp by CrimpID; Created is a DateTime here rather than
 * the string used in cloud JSON.
 */
using System;
using SQLite.Net.Attributes;

namespace WELVEBEX.Model.Sqlite
{
    public class Inspection
    {
        /// <summary>
        /// Auto-incremented primary key, filled in by SQLite when the row is inserted.
        /// </summary>
        [AutoIncrement]
        [PrimaryKey]
        public int ID { get; set; }

        public int CrimpID { get; set; }
        public string Comment { get; set; }
        public DateTime Created { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public bool? IsApproved { get; set; }
    }
}
