/*
 * Contract for one crimp record carrying tool, size, pressure and pass/fail data, with a settable
 * UTC date and a get-only Timestamp.
 */
using System;

namespace WELVEBEX.BTCommunication.Model
{
    public interface ICrimp
    {
        string SN { get; set; }
        int CrimpType { get; set; }
        string Size { get; set; }
        string SizeUnit { get; set; }
        string ToolID { get; set; }
        decimal AF_IN { get; set; }
        double Preasure { get; set; }
        DateTime DateUTC { get; set; }
        long Timestamp { get; }
        bool IsGood { get; set; }
    }
}
