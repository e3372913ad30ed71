// Stand-in for Xamarin.Forms.Platform.Android's Forms and ExportRendererAttribute: the host's part of starting
// Xamarin.Forms. Init hands it the device (main thread, timers, named sizes, screen) and, the first time, registers the
// [assembly: ExportRenderer] and [assembly: Dependency] types of the app's assemblies, as Android's Forms.Init does.
using System;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo(activity);
            var metrics = activity.Resources.DisplayMetrics;
            Device.SetIdiom(Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density >= 600 ? TargetIdiom.Tablet : TargetIdiom.Phone);
            if (!IsInitialized)
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
