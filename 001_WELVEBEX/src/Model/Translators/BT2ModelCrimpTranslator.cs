using WELVEBEX.BTCommunication.Model;
using WELVEBEX.ViewModel;

namespace WELVEBEX.Model.Translators
{
    /// <summary>
    /// A crimp record read from the tool, as the screens show it. The signed-in user is its
    /// installer.
    /// </summary>
    public static class BT2ModelCrimpTranslator
    {
        public static CrimpViewModel Translate(ICrimp crimp)
        {
            return new CrimpViewModel()
            {
                SerialNumber = crimp.SN,
                ConnectionTypeID = crimp.CrimpType,
                ConnectorSize = crimp.Size,
                ConnectorSizeUnit = crimp.SizeUnit,
                ToolID = crimp.ToolID,
                AF = (double)crimp.AF_IN,
                Pressure = crimp.Preasure,
                CrimpDate = crimp.DateUTC,
                CrimpResult = crimp.IsGood,
                CreatedBy = App.WELVEBEXApp.Session?.Username
            };
        }
    }
}
