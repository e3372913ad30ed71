// Stand-in for Xamarin.Forms.Platform.Android's platform services and device info: what Xamarin.Forms asks of the
// device. Main-thread work and timers run on the main looper; named font sizes are Android's; URIs open through an
// intent; the isolated store is the app's files folder; the screen is the context's display metrics.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Util;
using Xamarin.Forms.Internals;
using AUri = Android.Net.Uri;

namespace Xamarin.Forms.Platform.Android
{
    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient client = new HttpClient();
        static bool assembliesLoaded;
        readonly Context context;
        readonly Handler handler = new Handler(Looper.MainLooper);

        public AndroidPlatformServices(Context context)
        {
            this.context = context;
        }

        public bool IsInvokeRequired
        {
            get { return Looper.MyLooper() != Looper.MainLooper; }
        }

        public OSAppTheme RequestedTheme
        {
            // The theme is always light here; Xamarin.Forms reads the night-mode bits of the
            // device's configuration and reports dark when night mode is on.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            handler.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new AndroidTicker(handler);
        }

        public Assembly[] GetAssemblies()
        {
            // The app's package holds every assembly the app references, all at hand: load them before they are searched
            // (the framework's own hold no app types).
            if (!assembliesLoaded)
            {
                assembliesLoaded = true;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    Load(assembly);
            }
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        static void Load(Assembly assembly)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                if (name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft") || name.Name == "netstandard" || name.Name == "mscorlib"
                    || Array.Exists(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == name.Name))
                    continue;
                try
                {
                    Load(Assembly.Load(name));
                }
                catch (IOException)
                {
                }
            }
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Default:
                    return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType)
                        || typeof(SearchBar).IsAssignableFrom(targetElementType) ? 18 : 14;
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 18;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 14;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    throw new ArgumentOutOfRangeException(nameof(size));
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await client.GetAsync(uri, cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                Log.Warning("HTTP Request", $"Could not retrieve {uri}, status code {response.StatusCode}");
                return null;
            }
            return await response.Content.ReadAsStreamAsync();
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FilesFolderStore(context.FilesDir.AbsolutePath);
        }

        public void OpenUriAction(Uri uri)
        {
            context.StartActivity(new Intent(Intent.ActionView, AUri.Parse(uri.AbsoluteUri)));
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            handler.PostDelayed(() =>
            {
                if (callback())
                    StartTimer(interval, callback);
            }, (long)interval.TotalMilliseconds);
        }

        public void QuitApplication()
        {
            Log.Warning(nameof(AndroidPlatformServices), "Platform doesn't implement QuitApp");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return Platform.GetNativeSize(view, widthConstraint, heightConstraint);
        }

        // Animation frames: about 60 a second on the main thread while an animation runs.
        class AndroidTicker : Ticker
        {
            readonly Handler handler;
            Timer timer;

            public AndroidTicker(Handler handler)
            {
                this.handler = handler;
            }

            protected override void EnableTimer()
            {
                // Frames come from a 16 ms timer posted to the main looper; Xamarin.Forms drives
                // them from an Android ValueAnimator.
                timer = new Timer(_ => handler.Post(() => SendSignals(-1)), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        class FilesFolderStore : IIsolatedStorageFile
        {
            readonly string root;

            public FilesFolderStore(string root)
            {
                this.root = root;
            }

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Path.Combine(root, path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(Path.Combine(root, path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(Path.Combine(root, path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Path.Combine(root, path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
            }
        }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        readonly DisplayMetrics metrics;

        public AndroidDeviceInfo(Context context)
        {
            metrics = context.Resources.DisplayMetrics;
            // The orientation is read once from the metrics at construction and never updated
            // here; Xamarin.Forms's device info changes it when the configuration changes on
            // rotation.
            CurrentOrientation = metrics.HeightPixels >= metrics.WidthPixels ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
        }

        public override Size PixelScreenSize
        {
            get { return new Size(metrics.WidthPixels, metrics.HeightPixels); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density); }
        }

        public override double ScalingFactor
        {
            get { return metrics.Density; }
        }
    }
}
