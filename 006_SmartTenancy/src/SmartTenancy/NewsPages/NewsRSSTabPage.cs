/*
 * A tab page that rebuilds its list each time it appears. It loads every RSS feed listed in the
 * current configuration's news menu on a background task and turns each item into a Feed tagged
 * with that feed's colour. It then sorts all items newest first and shows at most 30 in a
 * scrolling list. Every element of a row carries the article link in its StyleId, and one shared
 * tap recognizer asks before opening that link. EnabledRSS pairs a news configuration with an
 * on/off flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using SmartTenancy.NewsPages;
using Xamarin.Forms;

namespace SmartTenancy.NewsPages
{
    public class NewsRSSTabPage : ContentPage
    {

        StackLayout stack;
        /// <summary>
        /// One recognizer instance is attached to every row. The handler tells rows apart only by
        /// the tapped label's StyleId.
        /// </summary>
        TapGestureRecognizer tapRecognizer = new TapGestureRecognizer();

        public NewsRSSTabPage()
        {

            // The tab icon is only set on iOS. Other platforms show the tab without one.
            if(Device.OS == TargetPlatform.iOS)
            {
                Icon = "rss_icon_selected.png";
            }
          
            stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            ScrollView scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = stack };

            StackLayout main = new StackLayout();

            main.Children.Add(scroll);

            this.Content = main;
            main.BackgroundColor = Color.FromHex("#333333");
            // Subscribed once here. Rows created later reuse this recognizer, so they need no
            // handler of their own.
            tapRecognizer.Tapped += OnTapRSS;           

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Filled inside the background task and read only after the await, so the UI code
            // never touches it while the task is still adding to it.
            List<Feed> feeds = new List<Feed>();

            // The feeds are downloaded off the main thread, so the app keeps responding while they
            // load.
            await Task.Run(() =>
            {
                foreach (var news in Configuration.Settings.Configuration.newsMenuItem.newsfeeds)
                {
                    // The try wraps each feed on its own, so one bad URL or malformed document
                    // skips only that feed. The items are turned into a list before any are added.
                    // As a result, an item missing an element or carrying an unparsable date drops
                    // every item of its feed, not just that one.
                    try
                    {
                        // The default reader settings reject a document that has a DOCTYPE. Ignore
                        // lets such feeds load instead of throwing.
                        var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };

                        using (var reader = XmlReader.Create(news.url, readerSettings))
                        {
                            // Expects the layout rss, then channel, then item. Each item must have
                            // title, link, description, pubDate and guid elements.
                            foreach (var feed in XDocument.Load(reader).Element("rss")
                                                          .Element("channel")
                                                          .Elements("item")
                                                          .Select(item => new Feed
                                                          {
                                                              Title = item.Element("title").Value,
                                                              Link = item.Element("link").Value,
                                                              Description = item.Element("description").Value,
                                                              PublicationDate = DateTime.Parse(item.Element("pubDate").Value),
                                                              GUID = item.Element("guid").Value,
                                                              Color = news.colour

                                                          }).ToList())
                            {
                                // Add the feed to the appropriate list
                                {
                                    feeds.Add(feed);

                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            });

            // Cleared only after the download finishes, so the previous rows stay visible while
            // the feeds load.
            stack.Children.Clear();

            // Comparing y against x gives descending order. For example, an item from 2 March
            // comes before one from 1 March.
            feeds.Sort((x, y) => DateTime.Compare(y.PublicationDate, x.PublicationDate));
     
            // Caps the list at the 30 newest items. With 45 items, the 15 oldest are dropped.
            if (feeds.Count > 30)
                ShowFeeds(feeds.Take(30).ToList());
            else
                ShowFeeds(feeds);

        }



        /// <summary>
        /// Builds one row per feed: a 3-unit colour strip beside a vertical stack of title, date
        /// and description. It expects the page's stack to have been cleared just before.
        /// </summary>
        void ShowFeeds(List<Feed> feeds)
        {
            foreach (var feed in feeds)
            {
                StackLayout main = new StackLayout();
                main.Orientation = StackOrientation.Horizontal;
                // The link is copied into the StyleId of each element because the tap handler
                // reads it from there.
                main.StyleId = feed.Link;

                BoxView coloursplash = new BoxView();
                coloursplash.MinimumWidthRequest = 3;
                coloursplash.WidthRequest = 3;
                // The colour string comes from the feed's configuration entry and must be in a hex
                // form that Color.FromHex accepts.
                coloursplash.BackgroundColor = Color.FromHex(feed.Color);
                coloursplash.StyleId = feed.Link;
                main.Children.Add(coloursplash);

                StackLayout stackNews = new StackLayout();
                stackNews.Orientation = StackOrientation.Vertical;
                // The inner stack also gets the recognizer. Its taps have a StackLayout as sender,
                // so the handler ignores them.
                stackNews.GestureRecognizers.Add(tapRecognizer);


                Label titleLabel = new Label { Text = feed.Title, StyleId = feed.Link, TextColor = Color.White };
                titleLabel.FontSize = 22;
                titleLabel.GestureRecognizers.Add(tapRecognizer);

                stackNews.Children.Add(titleLabel);

                Label dateLabel = new Label();
                // The culture's short date and time, without seconds. For example,
                // "05/12/2016 14:30", or "5/12/2016 2:30 PM" where the clock has 12 hours.
                dateLabel.Text = feed.PublicationDate.ToString("g");
                dateLabel.StyleId = feed.Link;
                dateLabel.TextColor = Color.FromRgb(180, 180, 150);
                dateLabel.FontSize = 18;

                dateLabel.GestureRecognizers.Add(tapRecognizer);

                stackNews.Children.Add(dateLabel);

                Label descriptionLabel = new Label();
                descriptionLabel.Text = feed.Description;
                                                   
                descriptionLabel.StyleId = feed.Link;
                descriptionLabel.TextColor = Color.FromRgb(242, 242, 242);
                descriptionLabel.FontSize = 16;

                descriptionLabel.GestureRecognizers.Add(tapRecognizer);

                stackNews.Children.Add(descriptionLabel);
                main.Margin = new Thickness(2, 2, 2, 2);
                main.Children.Add(stackNews);

                // Rows are queued to the main thread in feed order, so they appear in the sorted
                // order.
                Device.BeginInvokeOnMainThread(() => 
                {

                    // Puts a one-unit grey line before every row except the first. For three
                    // feeds, the children are row, line, row, line, row.
                    if (stack.Children.Count >= 1)
                    {
                        stack.Children.Add(new BoxView() { Color = Color.Gray, HeightRequest = 1, MinimumHeightRequest = 1 });
                    }

                    stack.Children.Add(main);
                
                });
            }
        }



        async void OnTapRSS(object sender, EventArgs e)
        {
            // Only taps on a label go on to the prompt, since only a label's StyleId is read for
            // the link.
            Label label = sender as Label;
            if (label == null)
            {
                return;
            }

            var result = await DisplayAlert("Follow Link", "Would you like to follow this link the to orginal article?", "Yes", "No");

            if (result)
            {
                // The link comes from the label's StyleId. A value that is not an absolute URI
                // opens nothing.
                if (Uri.TryCreate(label.StyleId, UriKind.Absolute, out Uri uri))
                    Device.OpenUri(uri);
            }
        }

    }

    /// <summary>
    /// One parsed RSS item, plus the colour of the feed it came from. Image is never set by the
    /// page above.
    /// </summary>
    public class Feed
    {

        public string Title { get; set; }

        public string Link { get; set; }

        public string Description { get; set; }

        public DateTime PublicationDate { get; set; }

        public string GUID { get; set; }

        public string Color { get; set; }

        public string Image { get; set; }
    }

    /// <summary>
    /// Pairs one news configuration entry with a flag for whether it is enabled.
    /// </summary>
    public class EnabledRSS
    {
        public Ixvirio.Cmgr.Configuration.News news { get; set; }

        public bool state { get; set; }
    }
}
