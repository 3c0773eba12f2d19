/*
 * Builds a blog page from an RSS feed when the page is constructed. The navigation bar shows a
 * logo read from an embedded resource. For each channel item, the page stacks a title label, a
 * date-and-author line and a 200-unit-high WebView that renders the item's description as HTML.
 * Links tapped in those WebViews with http/https addresses open outside the app, and the WebView
 * stays where it is.
 */
using System;
using System.Globalization;
using System.Xml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Blog : ContentPage
    {
        public Blog()
        {
            Xamarin.Forms.StackLayout titleLayout = new Xamarin.Forms.StackLayout();
            Xamarin.Forms.Image titleImage = new Xamarin.Forms.Image();
            // The lambda is stored and called when the image loads, so the resource stream is
            // opened at that point and not here.
            titleImage.Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.title_logo.png"));
            titleImage.HeightRequest = 45;
            titleLayout.Children.Add(titleImage);
            NavigationPage.SetTitleView(this, titleLayout);

            XmlDocument _xmlDoc = new XmlDocument();
            // The TELVENIA_BLOG_FEED environment variable, when set, replaces the default feed
            // URL.
            XmlTextReader _xmlReader = new XmlTextReader(Environment.GetEnvironmentVariable("TELVENIA_BLOG_FEED") ?? "https://news.example/category/blog/feed/");
            // Ignore skips any DOCTYPE declaration in the feed; without this setting, the default
            // Prohibit would make Load throw on a feed that has one.
            _xmlReader.DtdProcessing = DtdProcessing.Ignore;
            // The feed is downloaded and parsed synchronously, so construction waits for it. A feed
            // that can't be had or read leaves no posts and a line that says so.
            bool _loaded = false;
            try
            {
                _xmlDoc.Load(_xmlReader);
                _loaded = true;
            }
            catch (Exception) { }
            finally
            {
                // Runs whether Load succeeded or threw, so the reader is released in both cases.
                _xmlReader.Close();
            }

            // Only item elements directly under rss/channel are taken, so feeds in other layouts
            // produce no entries.
            XmlNodeList rssItems = _xmlDoc.SelectNodes("rss/channel/item");

            var scrollView = new ScrollView();
            // Zero spacing, because the vertical gaps come from each label's top and bottom
            // margins.
            StackLayout stackLayout = new StackLayout { Spacing = 0 };
            stackLayout.Padding = new Thickness(10, 0, 10, 10);
            stackLayout.Orientation = StackOrientation.Vertical;
            Content = scrollView;
            scrollView.Content = stackLayout;
            if (!_loaded)
            {
                stackLayout.Children.Add(SetDescription("The blog can't be loaded right now."));
            }
            foreach (XmlNode rssNode in rssItems)
            {
                // Get Singular Data Points
                Xamarin.Forms.Label title = SetTitle(rssNode.SelectSingleNode("title").InnerText);
                // The author comes from the dc:creator child, looked up by its qualified name.
                Xamarin.Forms.Label pubDate = SetPublishDate(rssNode.SelectSingleNode("pubDate").InnerText, rssNode["dc:creator"].InnerText);
                // This label's Text only feeds the WebView's HTML below; the label itself is never
                // added to the layout.
                Xamarin.Forms.Label description = SetDescription(rssNode.SelectSingleNode("description").InnerText);

                // Add Singular Data points to based on structure.
                stackLayout.Children.Add(title);
                stackLayout.Children.Add(pubDate);

                // Get WebView
                Xamarin.Forms.WebView webView = new Xamarin.Forms.WebView();
                // Any navigation to a URL starting with "http" (which also matches https) is
                // handed to the system browser, and the WebView's own navigation is then
                // cancelled.
                webView.Navigating += (s, e) =>
                {
                    if (e.Url.StartsWith("http"))
                    {
                        try
                        {
                            Device.OpenUri(new Uri(e.Url));
                        }
                        catch (Exception) { }
                        // Cancelled even when OpenUri threw, so the post stays on screen either
                        // way.
                        e.Cancel = true;
                    }
                };
                HtmlWebViewSource source = new HtmlWebViewSource
                {
                    Html = description.Text
                };
                webView.Source = source;
                // Each description gets the same fixed height, whatever the length of its HTML.
                webView.HeightRequest = 200;

                // Add Singular Data points to based on structure.
                stackLayout.Children.Add(webView);
            }
        }

        private Xamarin.Forms.Label SetTitle(String title)
        {
            return new Xamarin.Forms.Label { Text = title, TextColor = Xamarin.Forms.Color.DarkOrchid, FontSize = 19, Margin = new Thickness(0, 10, 0, 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
        }

        private Xamarin.Forms.Label SetPublishDate(String date, String creator)
        {
            // DateTime.Parse with the invariant culture reads the RFC 1123 pubDate; a timezone
            // offset is converted to local time. The date is then written as the full month name,
            // two-digit day and four-digit year, using the current culture's month names, and
            // upper-cased along with the author.
            return new Xamarin.Forms.Label { Text = (DateTime.Parse(date, CultureInfo.InvariantCulture).ToString("MMMM dd, yyyy").ToUpper() + " BY " + creator.ToUpper()), FontSize = 12, Margin = new Thickness(0, 10, 0, 10), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
        }

        /// <summary>
        /// Used both for the load-failure message and for carrying each item's description text.
        /// </summary>
        private Xamarin.Forms.Label SetDescription(String description)
        {
            return new Xamarin.Forms.Label { Text = description, FontSize = 12, Margin = new Thickness(0, 10, 0 , 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };

        }

    }
}
