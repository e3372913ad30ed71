using WELVEBEX.Data;
using Plugin.Localization;

namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// One of the bundled legal documents, by its type.
    /// </summary>
    public class LicensePageViewModel : BaseViewModel
    {
        public LicensePageViewModel(DocumentFileType documentFileType)
        {
            Title = CrossLocalization.Current["documentTitle" + documentFileType];
            ContentFile = documentFileType + ".html";
        }

        public string Title { get; private set; }

        /// <summary>
        /// The bundled document's file name, which LicenseViewerControl shows.
        /// </summary>
        public string ContentFile { get; private set; }
    }
}
