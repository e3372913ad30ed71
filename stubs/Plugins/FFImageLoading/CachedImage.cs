// Plain stand-in for FFImageLoading.Forms: a Xamarin.Forms Image with the caching options the app
// sets; the picture itself is shown by the plain Image.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public TimeSpan? CacheDuration { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public int RetryCount { get; set; }
        public int RetryDelay { get; set; }
        public bool TransparencyEnabled { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
    }
}
