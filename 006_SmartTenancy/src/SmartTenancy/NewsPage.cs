/*
 * Tabbed news page that always has an RSS tab and adds a Twitter tab only when the configuration's
 * news menu item enables it.
 */
using SmartTenancy.Service.CmgrWebService;
using CmgrWcfService;
using Xamarin.Forms;
using SmartTenancy.CustomRenderer;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using SmartTenancy.Configuration;
using SmartTenancy.NewsPages;

namespace SmartTenancy
{
    public class NewsPage : TabbedPage
	{

        public NewsPage ()
		{
            Children.Add(new NewsRSSTabPage() { Title = "RSS" });
            if (Settings.Configuration.newsMenuItem.twitterenable) Children.Add(new NewsTwitterTabPage { Title = "Twitter" });
		}
	}
}
