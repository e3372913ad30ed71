// Stand-in for Xamarin.Forms.Platform.Android's ResourcesProvider: the device styles (Device.Styles) in Android's text
// sizes.
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(Xamarin.Forms.Platform.Android.ResourcesProvider))]
namespace Xamarin.Forms.Platform.Android
{
    class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // These sizes are fixed numbers. Xamarin.Forms reads each style from the current
            // theme's text appearances.
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = LabelStyle(22),
                [Device.Styles.SubtitleStyleKey] = LabelStyle(18),
                [Device.Styles.BodyStyleKey] = LabelStyle(14),
                [Device.Styles.CaptionStyleKey] = LabelStyle(14),
                [Device.Styles.ListItemTextStyleKey] = LabelStyle(18),
                [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14)
            };
        }

        static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }
}
