/*
 * Shows Help.html in a LicenseViewerControl, on a page titled Help.
 */
using WELVEBEX.Controls;
using Xamarin.Forms;

namespace WELVEBEX.Views
{
    /// <summary>
    /// The help manual.
    /// </summary>
    public class PdfViewerPage : ContentPage
    {
        public PdfViewerPage()
        {
            Title = "Help";
            Content = new LicenseViewerControl { ContentFile = "Help.html" };
        }
    }
}
