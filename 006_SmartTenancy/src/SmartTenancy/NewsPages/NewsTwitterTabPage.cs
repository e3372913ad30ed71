using Xamarin.Forms;

namespace SmartTenancy.NewsPages
{
    /// <summary>
    /// Tab that shows the configured Twitter page; a bare account name is taken as a page on
    /// twitter.com.
    /// </summary>
    public class NewsTwitterTabPage : ContentPage
    {
        public NewsTwitterTabPage()
        {
            string page = Configuration.Settings.Configuration.newsMenuItem.twitterpage ?? "";
            Content = new WebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = page.Contains("://") ? page : "https://twitter.com/" + page
            };
            BackgroundColor = Color.FromHex("#333333");
        }
    }
}
