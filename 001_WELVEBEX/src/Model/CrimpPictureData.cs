using System;

namespace WELVEBEX.Model
{
    /// <summary>
    /// A saved picture of a crimp: its file, its size in KB and when it was taken.
    /// </summary>
    public class CrimpPictureData
    {
        public string PictureFilePath { get; set; }
        public double PictureFileSize { get; set; }
        public DateTime PictureCreateDate { get; set; }
    }
}
