// Plain stand-in for Plugin.Media (the device's gallery and camera): the picture handed back is
// the file PICK_PHOTO_FILE names; when it is unset the user cancels and null comes back.
// A camera picture is a copy of that file stored under the asked directory and name in the app's
// files folder.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Large,
        Medium,
        Small,
        Custom,
        MaxWidthHeight
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int? MaxWidthHeight { get; set; }
        public bool SaveMetaData { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            string picture = Environment.GetEnvironmentVariable("PICK_PHOTO_FILE");
            return Task.FromResult(string.IsNullOrEmpty(picture) ? null : new MediaFile(picture));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string picture = Environment.GetEnvironmentVariable("PICK_PHOTO_FILE");
            if (string.IsNullOrEmpty(picture))
                return Task.FromResult<MediaFile>(null);
            string folder = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, options?.Directory ?? string.Empty);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, options?.Name ?? Guid.NewGuid() + ".jpg");
            File.Copy(picture, path, true);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
