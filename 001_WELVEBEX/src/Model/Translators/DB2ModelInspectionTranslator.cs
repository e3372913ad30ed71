using System.Collections.Generic;
using System.Linq;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.ViewModel;

namespace WELVEBEX.Model.Translators
{
    /// <summary>
    /// Stored inspections as the screens show them, in the same order.
    /// </summary>
    public static class DB2ModelInspectionTranslator
    {
        public static List<InspectionViewModel> Translate(List<Inspection> inspections)
        {
            return inspections.Select(i => new InspectionViewModel()
            {
                Comment = i.Comment,
                IsApproved = i.IsApproved,
                UserName = i.UserName,
                Created = i.Created
            }).ToList();
        }
    }
}
