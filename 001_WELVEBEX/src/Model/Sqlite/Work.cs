/*
 * SQLite row for a work entry: access code, job, site and company identifiers and names, an
 * archived flag and a Role.
 */
using WELVEBEX.Data;
using SQLite.Net.Attributes;

namespace WELVEBEX.Model.Sqlite
{
    public class Work
    {
        [AutoIncrement]
        [PrimaryKey]
        public int ID { get; set; }

        public string AccessCode { get; set; }

        [Default(true)]
        public string JobID { get; set; }
        public string JobName { get; set; }

        [Default(true)]
        public string SiteID { get; set; }
        public string SiteName { get; set; }
        public string CompanyID { get; set; }

        [Default(true, false)]
        public bool IsWorkArchived { get; set; }

        /// <summary>
        /// The initializer gives objects created in code Role.Installer until something else is
        /// assigned.
        /// </summary>
        [Default(true, Role.Installer)]
        public Role Role { get; set; } = Role.Installer;
    }
}
