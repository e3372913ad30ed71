using System;
using SQLite.Net.Attributes;

namespace WELVEBEX.Model.Sqlite
{
    /// <summary>
    /// A picture of a crimp kept as a file on the phone; FileSize is in KB.
    /// </summary>
    public class CrimpPicture : IDateUploaded
    {
        [AutoIncrement]
        [PrimaryKey]
        public int ID { get; set; }

        public int CrimpID { get; set; }
        public string FilePath { get; set; }
        public double FileSize { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? DateUploaded { get; set; }
        public bool IsArchived { get; set; }
    }
}
