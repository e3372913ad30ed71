using System;
using System.IO;
using Android.Graphics;
using SmartTenancy.Droid.Services;
using SmartTenancy.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(ImageHelper))]
namespace SmartTenancy.Droid.Services
{
    /// <summary>
    /// Scales a photo down to at most MaxSize pixels on its longer side and stores it as a JPEG.
    /// </summary>
    public class ImageHelper : IImageHelper
    {
        const int MaxSize = 1024;
        const int Quality = 80;

        public byte[] ResizeImage(byte[] imageData)
        {
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            float scale = Math.Min(1f, (float)MaxSize / Math.Max(originalImage.Width, originalImage.Height));
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)(originalImage.Width * scale), (int)(originalImage.Height * scale), true);
            using (MemoryStream ms = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, Quality, ms);
                return ms.ToArray();
            }
        }
    }
}
