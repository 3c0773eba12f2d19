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
                Assert.Matches(@"\[\d+\] " + button + "\r?\n", screen);
            }

            Assert.Contains("[ad " + Utils.AD_UNIT_ID_TEST + "]", screen);
        }
    }
}
