using System;
using Plugin.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELVEBEX.Localization
{
    /// <summary>
    /// The localized text of a key, in XAML, e.g. {lng:Language Source=btnNext}.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class LanguageExtension : IMarkupExtension<string>
    {
        public string Source { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            return CrossLocalization.Current[Source];
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
