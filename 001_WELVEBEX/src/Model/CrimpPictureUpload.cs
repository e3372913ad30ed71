using System;
using System.IO;
using System.Net.Http;
using WELVEBEX.Model.Sqlite;

namespace WELVEBEX.Model
{
    /// <summary>
    /// One picture as a multipart upload: the file, and the identity of its crimp (tool and UTC
    /// time, as in the work-set upload, and serial number) when the crimp is known.
    /// </summary>
    public class CrimpPictureUpload
    {
        private readonly CrimpPicture _picture;
        private readonly Crimp _crimp;

        public CrimpPictureUpload(CrimpPicture picture, Crimp crimp)
        {
            _picture = picture;
            _crimp = crimp;
        }

        public MultipartFormDataContent GetUploadContent()
        {
            var content = new MultipartFormDataContent();
            content.Add(new ByteArrayContent(File.ReadAllBytes(_picture.FilePath)), "file", Path.GetFileName(_picture.FilePath));
            if (_crimp != null)
            {
                content.Add(new StringContent(_crimp.ToolID ?? string.Empty), "ToolId");
                content.Add(new StringContent(DateTime.SpecifyKind(_crimp.Timestamp, DateTimeKind.Utc).ToString("o")), "Installed");
                content.Add(new StringContent(_crimp.SN ?? string.Empty), "SerialNumber");
            }
            return content;
        }
    }
}
