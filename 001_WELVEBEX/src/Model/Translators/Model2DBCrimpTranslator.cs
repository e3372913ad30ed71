/*
 * Turns a view model back into a database row for saving. The row keeps the view model's DbID as
 * its ID and takes its WorkID from the session.
 */
using WELVEBEX.Model.Sqlite;
using WELVEBEX.ViewModel;

namespace WELVEBEX.Model.Translators
{
    /// <summary>
    /// A new crimp as a database row, filed under the session's current work.
    /// </summary>
    public static class Model2DBCrimpTranslator
    {
        /// <summary>
        /// WorkID falls back to 0 when Session is null. None of the Old* columns are filled, so the
        /// row carries no cloud values to compare edits against.
        /// </summary>
        public static Crimp Translate(CrimpViewModel crimp)
        {
            return new Crimp()
            {
                ID = crimp.DbID,
                SN = crimp.SerialNumber,
                IsFromCloud = crimp.IsFromCloud,
                TypeID = crimp.ConnectionTypeID,
                Size = crimp.ConnectorSize,
                SizeUnit = crimp.ConnectorSizeUnit,
                ToolID = crimp.ToolID,
                AF = crimp.AF,
                PreasurePSI = crimp.Pressure,
                Timestamp = crimp.CrimpDate,
                WorkID = App.WELVEBEXApp.Session?.InstallerWorkID ?? 0,
                Torque = crimp.TorqueImperial,
                Location = crimp.Location,
                Notes = crimp.Notes,
                IsGood = crimp.CrimpResult,
                Comment = crimp.Comment,
                IsApproved = crimp.IsApproved,
                CreatedBy = crimp.CreatedBy
            };
        }
    }
}
