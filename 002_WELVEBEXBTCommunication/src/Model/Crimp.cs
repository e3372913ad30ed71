/*
 * Holds one crimp record and converts it to and from its byte form on the link using BinaryReader
 * and BinaryWriter, which give little-endian numbers and length-prefixed UTF-8 strings. Parse and
 * ToRecord read and write the fields in the same order, so a change to one must be made to the
 * other.
 */
using System;
using System.IO;

namespace WELVEBEX.BTCommunication.Model
{
    /// <summary>
    /// A crimp record as the tool sends it (layout in Command.cs).
    /// </summary>
    internal class Crimp : ICrimp
    {
        public string SN { get; set; }
        public int CrimpType { get; set; }
        public string Size { get; set; }
        public string SizeUnit { get; set; }
        public string ToolID { get; set; }
        public decimal AF_IN { get; set; }
        public double Preasure { get; set; }
        public DateTime DateUTC { get; set; }
        /// <summary>
        /// Recomputed from DateUTC on each read, as whole seconds since the Unix epoch.
        /// </summary>
        public long Timestamp => ToSeconds(DateUTC);
        public bool IsGood { get; set; }

        internal static long ToSeconds(DateTime time)
        {
            // Fractional seconds are cut off, and the DateTime's Kind is ignored, so callers must
            // pass UTC values.
            return (long)(time - DateTime.UnixEpoch).TotalSeconds;
        }

        internal static DateTime FromSeconds(long seconds)
        {
            return DateTime.UnixEpoch.AddSeconds(seconds);
        }

        /// <summary>
        /// AF_IN travels as an int in ten-thousandths, so a stored 4250 reads back as 0.425.
        /// </summary>
        internal static Crimp Parse(byte[] record)
        {
            using (var r = new BinaryReader(new MemoryStream(record)))
            {
                return new Crimp
                {
                    DateUTC = FromSeconds(r.ReadInt64()),
                    CrimpType = r.ReadByte(),
                    IsGood = r.ReadByte() == 1,
                    AF_IN = r.ReadInt32() / 10000m,
                    Preasure = r.ReadDouble(),
                    SN = r.ReadString(),
                    Size = r.ReadString(),
                    SizeUnit = r.ReadString(),
                    ToolID = r.ReadString()
                };
            }
        }

        internal byte[] ToRecord()
        {
            var stream = new MemoryStream();
            using (var w = new BinaryWriter(stream))
            {
                w.Write(Timestamp);
                w.Write((byte)CrimpType);
                w.Write((byte)(IsGood ? 1 : 0));
                // Digits beyond the fourth decimal are cut off; for example, 0.42567 is written as
                // 4256.
                w.Write((int)(AF_IN * 10000));
                w.Write(Preasure);
                foreach (var text in new[] { SN, Size, SizeUnit, ToolID })
                    w.Write(text ?? "");
            }
            return stream.ToArray();
        }
    }
}
