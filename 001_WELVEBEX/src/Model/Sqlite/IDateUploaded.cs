/*
 * A stored record with an ID and an optional upload time, null until uploaded.
 */
using System;

namespace WELVEBEX.Model.Sqlite
{
    public interface IDateUploaded
    {
        int ID { get; set; }

        DateTime? DateUploaded { get; set; }
    }
}
