/*
 * Declares platform photo handling: saving resized bytes under a name, deleting or checking files,
 * and a permission check with settings access.
 */
using System;
using System.Threading.Tasks;

namespace WELVEBEX.Services.Interfaces
{
    public interface IPicturePicker
    {
        Task<WELVEBEX.Model.CrimpPictureData> SavePhoto(string pathToFile, Byte[] resized, string imageName);
        void TryToDeletePhoto(string pathToFile);
        Boolean FileExists(string filePath);
        bool IsPermissionGranted();
        void OpenAppSettings();

    }
}
