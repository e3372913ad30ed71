using SQLite.Net.Attributes;

namespace WELVEBEX.Model.Sqlite
{
    /// <summary>
    /// Conductor material of a crimp: 1 Cu, 2 Al.
    /// </summary>
    public class CrimpType
    {
        [PrimaryKey]
        public int ID { get; set; }

        public string Description { get; set; }
    }
}
