using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Plugin.InAppBilling;
using TelveNia.Linux;
using TelveNia.Platform;

namespace TelveNia.Tests
{
    /// <summary>
    /// Starts the app as its platform head does, in a user data folder of the tests' own, and taps
    /// through it by the text shown.
    /// </summary>
    static class Phone
    {
        public static readonly string DataFolder = Directory.CreateTempSubdirectory("telvenia-tests").FullName;

        static Phone()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            string feed = Path.Combine(DataFolder, "feed.xml");
            File.WriteAllText(feed, @"<rss version=""2.0"" xmlns:dc=""http://purl.org/dc/elements/1.1/""><channel>
<item><title>Eggs Ahead</title><pubDate>Sat, 04 Apr 2026 08:00:00 GMT</pubDate><dc:creator>Ann Hare</dc:creator>
<description><![CDATA[<p>See <a href=""https://news.example/eggs/"">the eggs</a>.</p>]]></description></item>
<item><title>Carrot Count</title><pubDate>Sun, 05 Apr 2026 08:00:00 GMT</pubDate><dc:creator>Bo Bun</dc:creator>
<description><![CDATA[<p>So many carrots.</p>]]></description></item>
</channel></rss>");
            Environment.SetEnvironmentVariable("TELVENIA_BLOG_FEED", feed);
        }

        public static InAppBilling Billing => CrossInAppBilling.Current;

        /// <summary>A new start with no settings saved and a store that holds no purchase.</summary>
        public static string Start()
        {
            // The app started before is left, as a phone leaves it: its page disappears.
            if (Xamarin.Forms.Application.Current != null)
            {
                TextPlatform.Invoke(() => TextPlatform.CurrentPage.SendDisappearing());
            }

            File.Delete(Path.Combine(TextPlatform.DataFolder, "properties.xml"));
            Billing.Purchases.Clear();
            Billing.ApprovesPurchase = false;
            Billing.Reachable = true;
            Billing.Failure = null;
            return Program.Start();
        }

        /// <summary>Runs the test with the app's main thread in the given culture, as on a phone set to it.</summary>
        public static void InCulture(string name, Action test)
        {
            CultureInfo before = null;
            TextPlatform.Invoke(() => (before, CultureInfo.CurrentCulture) = (CultureInfo.CurrentCulture, new CultureInfo(name)));
            try
            {
                test();
            }
            finally
            {
                TextPlatform.Invoke(() => CultureInfo.CurrentCulture = before);
            }
        }

        public static object Property(string key) => Xamarin.Forms.Application.Current.Properties[key];

        public static string Tap(string text)
        {
            string line = TextPlatform.Command("show").Split(Environment.NewLine)
                .First(l => Regex.IsMatch(l, @"^\[\d+\] " + Regex.Escape(text) + "$"));
            return TextPlatform.Command("tap " + line.Substring(1, line.IndexOf(']') - 1));
        }
    }
}
