/*
 * Opens each secondary page from the home screen and checks what its text shows: the countdown and
 * its clock, the FAQ answer toggle, addresses and mail handed to the platform's open: line, the
 * blog feed including a broken feed and another culture's calendar, and the menu page swapping its
 * detail.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using TelveNia.Platform;
using Xamarin.Forms;
using Xunit;

namespace TelveNia.Tests
{
    public class PagesTests
    {
        static TimeSpan Shown(string screen)
        {
            // Takes the numbers followed by a unit word, in the order they appear, as days, hours,
            // minutes and seconds; fewer than four matches makes the indexing below throw.
            var values = Regex.Matches(screen, @"(\d+)\s+(Days|Hours|Minutes|Seconds)\b").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
            return new TimeSpan(values[0], values[1], values[2], values[3]);
        }

        [Fact]
        public void CountdownCountsToFiveAmOnEasterEveEachSecond()
        {
            Phone.Start();
            TimeSpan first = Shown(Phone.Tap("Countdown"));
            TimeSpan left = Utils.HolidayEveDateTime().AddHours(5) - Utils.GetESTNow();
            if (left <= TimeSpan.Zero)
            {
                Assert.Equal(TimeSpan.Zero, first);
                return;
            }

            Assert.InRange((left - first).TotalSeconds, 0, 3);
            // Sleeping a little over two seconds and redrawing with the show command, which taps
            // nothing, should show the time one to three seconds lower.
            Thread.Sleep(2100);
            Assert.InRange((first - Shown(TextPlatform.Command("show"))).TotalSeconds, 1, 3);

            // Once left, the page's clock stops.
            Page countdown = null;
            // Read on the main thread before back pops the page, so the test keeps hold of it once
            // it is no longer shown.
            TextPlatform.Invoke(() => countdown = TextPlatform.CurrentPage);
            TextPlatform.Command("back");
            string shown = null, later = null;
            // The screen only shows the current page, so the popped page's labels are read
            // directly; the same text two seconds apart means its clock no longer updates it.
            TextPlatform.Invoke(() => shown = Text(countdown));
            Thread.Sleep(2100);
            TextPlatform.Invoke(() => later = Text(countdown));
            Assert.Equal(shown, later);
        }

        /// <summary>
        /// Joins every label's text in the element's logical tree, depth first, each followed by a
        /// space.
        /// </summary>
        static string Text(Element element) => string.Concat(element.LogicalChildren.Select(c => (c as Label)?.Text + " " + Text(c)));

        [Fact]
        public void FaqQuestionTogglesItsAnswerWithTheComingEaster()
        {
            Phone.Start();
            Phone.Tap("FAQ");
            DateTime easter = Utils.HolidayDateTime();
            string question = $"When is Easter {easter.Year}?";
            string answer = $"Easter {easter.Year} is on Sunday, {easter:MMMM dd, yyyy}.";

            // The first tap shows the answer and the second hides it; question and answer come
            // from HolidayDateTime, so the test follows the coming Easter.
            Assert.Contains(answer, Phone.Tap(question));
            Assert.DoesNotContain(answer, Phone.Tap(question));
        }

        [Fact]
        public void ActivitiesLinkOpensItsAddress()
        {
            Phone.Start();
            Phone.Tap("Activities");

            Assert.Contains("open: https://hopwatch.example/easter-bunny-email/", Phone.Tap("https://hopwatch.example/easter-bunny-email/"));
        }

        [Fact]
        public void BlogShowsEachPostOfTheFeedAndOpensItsLinksOutside()
        {
            Phone.Start();
            string screen = Phone.Tap("Blog");

            Assert.Matches(@"Eggs Ahead\s+APRIL 04, 2026 BY ANN HARE\s+\[web <p>See <a href=""https://news.example/eggs/"">", screen);
            Assert.Matches(@"Carrot Count\s+APRIL 05, 2026 BY BO BUN\s+\[web <p>So many carrots.</p>\]", screen);
            // Link lines come from the href attributes in the web view's HTML; the open: line
            // means tapping one handed the address to the platform's OpenUri.
            Assert.Contains("open: https://news.example/eggs/", Phone.Tap("link https://news.example/eggs/"));

            Phone.Start();
            // Under th-TH the default calendar counts Buddhist-era years, 2026 + 543 = 2569, and
            // the month name is matched loosely with \S+.
            Phone.InCulture("th-TH", () => Assert.Matches(@"Eggs Ahead\s+\S+ 04, 2569 BY ANN HARE", Phone.Tap("Blog")));
        }

        [Fact]
        public void BlogSaysSoWhereItsFeedCantBeRead()
        {
            string broken = Path.Combine(Phone.DataFolder, "broken-feed.xml");
            // The variable's earlier value is kept and put back in finally, so later tests are not
            // pointed at the broken file.
            string feed = Environment.GetEnvironmentVariable("TELVENIA_BLOG_FEED");
            // The XML stops partway through an element, so it can't be parsed and the page is
            // expected to show its image and an error line instead of posts.
            File.WriteAllText(broken, "<rss><channel><item><title>Half a post");
            Environment.SetEnvironmentVariable("TELVENIA_BLOG_FEED", broken);
            try
            {
                Phone.Start();

                Assert.Matches(@"== Blog ==\s+\[image\]\s+The blog can't be loaded right now.", Phone.Tap("Blog"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TELVENIA_BLOG_FEED", feed);
            }
        }

        [Fact]
        public void AboutUsShowsItsText()
        {
            Phone.Start();

            Assert.Contains("Hop Watch, founded in 2009, is the official Easter Bunny Tracker.", Phone.Tap("About US"));
        }

        [Fact]
        public void ContactUsOpensItsAddressesAndTheMail()
        {
            Phone.Start();
            Phone.Tap("Contact US");

            Assert.Contains("open: https://social.example/contact", Phone.Tap("[image]"));
            Assert.Contains("open: https://video.example/channel/contact", Phone.Tap("Youtube"));
            Assert.Contains("open: mailto:support@contact.example?subject=Contact Us", Phone.Tap("support@contact.example"));
        }

        [Fact]
        public void NavigationMainShowsTheChosenPageInTheDetail()
        {
            Phone.Start();
            NavigationMain menu = null;
            NavigationPage host = null;
            // Starts non-null so Assert.Null shows the menu cleared its selection after acting on
            // it.
            object selected = "";
            TextPlatform.Invoke(() =>
            {
                menu = new NavigationMain();
                host = new NavigationPage(menu);
                var list = ((NavigationMainMaster)menu.Master).ListView;
                list.SelectedItem = list.ItemsSource.Cast<NavigationMasterItem>().Single(i => i.Title == "FAQs");
                selected = list.SelectedItem;
                ((StackLayout)((ContentPage)menu.Master).Content).Children.OfType<ImageButton>().Single().SendClicked();
            });

            Assert.IsType<FAQs>(((NavigationPage)menu.Detail).CurrentPage);
            Assert.Null(selected);
            // The menu's image button is expected to leave the home page on top of the host's
            // stack.
            Assert.IsType<Index>(host.CurrentPage);
        }
    }
}
