using WELVEBEX;
using WELVEBEX.Services.Interfaces;
using Xamarin.Forms;

namespace WELVEBEX.Controls
{
    /// <summary>
    /// Web view that opens web links in the external browser.
    /// </summary>
    public class LicenseViewerControl : WebView
    {
        /// <summary>
        /// The content file property.
        /// </summary>
        public static readonly BindableProperty ContentFileProperty = BindableProperty.Create("ContentFile", typeof(string), typeof(LicenseViewerControl), string.Empty, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((LicenseViewerControl)bindable).Source = new HtmlWebViewSource { Html = ReadDocument((string)newValue) });

        /// <summary>
        /// A bundled document (embedded as WELVEBEX.Documents.name); empty when there is none.
        /// </summary>
        static string ReadDocument(string name)
        {
            using (var stream = typeof(LicenseViewerControl).Assembly.GetManifestResourceStream("WELVEBEX.Documents." + name))
                return stream == null ? string.Empty : new System.IO.StreamReader(stream).ReadToEnd();
        }

        /// <summary>
        /// Gets or sets the content file.
        /// </summary>
        public string ContentFile
        {
            get { return (string)GetValue(ContentFileProperty); }
            set { SetValue(ContentFileProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WELVEBEX.Controls.LicenseViewerControl"/> class.
        /// </summary>
        public LicenseViewerControl()
        {
            //opening web links in the browser
            this.Navigating += (object sender, WebNavigatingEventArgs e) =>
            {
                // The check and the browser call read the same URL.
                var url = e.Url;

                // Any URL containing "http" anywhere, including https links, goes to the device
                // browser; other URLs, such as local content, load inside the view.
                if (url.Contains("http"))
                {
                    DependencyService.Get<IBrowserService>().OpenURI(e.Url);
                    // Cancelling keeps the page from also loading inside the view after the
                    // browser has opened it.
                    e.Cancel = true;
                }
            };
        }
    }
}
