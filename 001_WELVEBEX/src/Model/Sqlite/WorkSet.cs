/*
 * Groups a Work with its crimps; both properties start non-null, with the list empty.
 */
using System.Collections.Generic;

namespace WELVEBEX.Model.Sqlite
{
    public class WorkSet
    {
        public Work WorkData { get; set; } = new Work();

        public IList<Crimp> Crimps { get; set; } = new List<Crimp>();
    }
}
