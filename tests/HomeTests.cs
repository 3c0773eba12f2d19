using System.IO;
using System.Text.RegularExpressions;
using Plugin.InAppBilling;
using Plugin.SimpleAudioPlayer;
using TelveNia.Platform;
using Xunit;

namespace TelveNia.Tests
{
    public class HomeTests
    {
        [Fact]
        public void AppStartsOnTheHomePageWithItsButtonsAndTheAd()
        {
            string screen = Phone.Start();

            Assert.StartsWith("== Index ==", screen);
            foreach (string button in new[] { "Tracker", "Countdown", "No Ads", "Activities", "Blog", "FAQ", "About US", "Contact US", "Restore Purchases" })
            {
                // Each tappable view is written as "[N] text" on its own line, so the pattern
                // needs a number and the whole button text up to the line end.
                Assert.Matches(@"\[\d+\] " + button + "\r?\n", screen);
            }

            Assert.Contains("[ad " + Utils.AD_UNIT_ID_TEST + "]", screen);
            Assert.Equal("Y", Phone.Property(Utils.MUSIC_PLAYING));
            Assert.Equal("N", Phone.Property(Utils.NO_ADS));
        }

        [Fact]
        public void HomeButtonsOpenTheirPagesAndBackReturns()
        {
            Phone.Start();
            foreach (var (button, page) in new[] { ("Tracker", "Tracker"), ("Countdown", "CountDown"), ("Activities", "Activities"), ("Blog", "Blog"), ("FAQ", "FAQs"), ("About US", "AboutUs"), ("Contact US", "ContactUs") })
            {
                Assert.StartsWith($"== {page} ==", Phone.Tap(button));
                // The back command pops the navigation stack, which puts the home page back on top
                // before the next button is tried.
                Assert.StartsWith("== Index ==", TextPlatform.Command("back"));
            }

            Assert.False(CrossSimpleAudioPlayer.Current.IsPlaying);
        }

        [Theory]
        [InlineData("purchased", "Remove In-app Advertisements has already been purchased. ", "Y")]
        [InlineData("declined", "The purchase did not go through.  Please try again.", "N")]
        [InlineData("unreachable", "Can't connect to billing.", "N")]
        [InlineData("failing", "Store is down.  Please try again.", "N")]
        public void NoAdsAnswersWhatTheStoreSays(string store, string alert, string flag)
        {
            Phone.Start();
            if (store == "purchased")
            {
                Phone.Billing.Purchases.Add(new InAppBillingPurchase { ProductId = Utils.NO_ADS, PurchaseToken = "t" });
            }

            Phone.Billing.Reachable = store != "unreachable";
            Phone.Billing.Failure = store == "failing" ? new IOException("Store is down.") : null;

            // The platform answers every alert and writes it as "alert: title: message [cancel]",
            // so this line carries what the app made of the store's answer.
            Assert.Contains($"alert: Alert: {alert} [OK]", Phone.Tap("No Ads"));
            Assert.Equal(flag, Phone.Property(Utils.NO_ADS));
        }

        [Fact]
        public void NoAdsPurchaseGoesThroughSavesTheFlagAndDropsTheAd()
        {
            Phone.Start();
            // ApprovesPurchase lets one purchase through and then resets itself to false.
            Phone.Billing.ApprovesPurchase = true;

            string screen = Phone.Tap("No Ads");

            Assert.DoesNotContain("alert:", screen);
            Assert.DoesNotContain("[ad ", screen);
            // Reads the file the platform's DataContractSerializer wrote, to check the flag was
            // saved to disk and not only set in memory.
            string saved = File.ReadAllText(Path.Combine(TextPlatform.DataFolder, "properties.xml"));
            Assert.Matches(Utils.NO_ADS + "</Key><Value[^>]*>Y<", saved);
        }

        [Theory]
        [InlineData(true, "Remove In-app Advertisements has been restored.", "Y")]
        [InlineData(false, "No purchases to restore.", "N")]
        public void RestoreSetsTheFlagFromTheStore(bool purchased, string alert, string flag)
        {
            Phone.Start();
            if (purchased)
            {
                Phone.Billing.Purchases.Add(new InAppBillingPurchase { ProductId = Utils.NO_ADS, PurchaseToken = "t" });
            }

            Assert.Contains($"alert: Alert: {alert} [OK]", Phone.Tap("Restore Purchases"));
            Assert.Equal(flag, Phone.Property(Utils.NO_ADS));
        }
    }
}
