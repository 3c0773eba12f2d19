/*
 * These tests open the Tracker page through Phone, a fresh app start followed by a tap on
 * "Tracker". They then call the page's private MoveBunny by reflection on the app's main thread,
 * with a fixed four-stop route and a chosen time, and read the seven status box labels back from
 * App. The box's own one-second timer keeps changing those labels, so the Ticked and
 * StatusBoxAfterATick helpers sleep long enough for it to fire and then read the labels again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Plugin.SimpleAudioPlayer;
using TelveNia.Models;
using TelveNia.Platform;
using Xunit;

namespace TelveNia.Tests
{
    public class TrackerTests
    {
        /// <summary>
        /// GetMethod returns null if MoveBunny is renamed or becomes static, and every Move call
        /// then fails; the argument list in Move must match its parameters in order.
        /// </summary>
        static readonly MethodInfo moveBunny = typeof(Tracker).GetMethod("MoveBunny", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Stop A, Stop B, then LAST_STOP and HOME_LOCATION. The theories below expect 6 hours
        /// after eve to show Stop A with home before it, and 33 hours to show home with LAST_STOP
        /// before it.
        /// </summary>
        static readonly List<BunnyPin> route = new List<BunnyPin>
        {
            new BunnyPin { Day = "Eve", Time = "5:00 AM", Location = "Stop A", BasketsDeliveredLow = 0, CarrotsEatenLow = 0 },
            new BunnyPin { Day = "Eve", Time = "6:00 PM", Location = "Stop B", BasketsDeliveredLow = 1000, CarrotsEatenLow = 10 },
            new BunnyPin { Day = "Sunday", Time = "7:00 AM", Location = Utils.LAST_STOP, BasketsDeliveredLow = 5000, CarrotsEatenLow = 50 },
            new BunnyPin { Day = "Sunday", Time = "8:00 AM", Location = Utils.HOME_LOCATION, BasketsDeliveredLow = 6000, CarrotsEatenLow = 60 },
        };

        /// <summary>Moves the bunny through the given times on the main thread; the status box after the last.</summary>
        static string[] Move(params DateTime[] times)
        {
            Phone.Start();
            Phone.Tap("Tracker");
            string[] labels = null;
            // The whole move and the label read run on the main thread, so no timer callback can
            // change the labels between the last move and the read.
            TextPlatform.Invoke(() =>
            {
                foreach (DateTime time in times)
                {
                    moveBunny.Invoke(TextPlatform.CurrentPage, new object[] { route, Utils.HolidayEveDateTime(), Utils.HolidayDateTime(), time, true });
                }

                labels = StatusBox();
            });
            return labels;
        }

        /// <summary>
        /// Tests index this array by position: 1 is the current stop or resting text, 3 the basket
        /// count, and 5..6 the "Last Stop" or "Current Location" label and its value.
        /// </summary>
        static string[] StatusBox() => new[]
        {
            App.StatusLabel.Text, App.StatusValueLabel.Text, App.ActionLabel.Text, App.ActionValueLabel.Text,
            App.FoodEatenValueLabel.Text, App.LocationLabel.Text, App.LocationValueLabel.Text
        };

        /// <summary>
        /// Moves the bunny to the time, then lets the box's one-second timer tick; tries again where
        /// the Tracker's 19-second move to the real time came between.
        /// </summary>
        static (string[] box, string[] after) Ticked(DateTime time)
        {
            // If the stop shown after the tick differs from the one just set, the Tracker's own
            // move to the real time came between the two reads, so the whole start and move are
            // repeated, at most three times.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                string[] box = Move(time);
                string[] after = StatusBoxAfterATick();
                if (after[1] == box[1])
                {
                    return (box, after);
                }
            }

            throw new Exception("the bunny never stayed at its stop");
        }

        static string[] StatusBoxAfterATick()
        {
            // 1.5 seconds leaves room for at least one tick of the one-second timer before the box
            // is read again.
            Thread.Sleep(1500);
            string[] box = null;
            TextPlatform.Invoke(() => box = StatusBox());
            return box;
        }

        /// <summary>
        /// Counts are parsed with the culture's group separator, so "1.018" in de-DE and "1,018" in
        /// en-US both give 1018.
        /// </summary>
        static long Count(string text, string culture = "en-US") => long.Parse(text, NumberStyles.AllowThousands, new CultureInfo(culture));

        [Fact]
        public void TrackerShowsTodaysStatusAndMap()
        {
            Phone.Start();
            string screen = Phone.Tap("Tracker");

            DateTime now = Utils.GetESTNow();
            // The map is expected only from 14 days before the holiday to 5 days after it,
            // measured against Eastern time.
            bool holiday = Utils.HolidayDateTime().AddDays(-14) <= now && now <= Utils.HolidayDateTime().AddDays(5);
            Assert.Equal(holiday, screen.Contains("[web https://bunnymap.example/easterbunny]"));
            if (now < Utils.HolidayEveDateTime().AddHours(5))
            {
                Assert.Matches(Utils.HOME_RESTING + @"\s+\[image\]\s+Baskets Prepared", screen);
            }
        }

        [Theory]
        [InlineData(-100, "2,286,260,205", "7,155")]
        [InlineData(-400, "8,627,397", "27")]
        public void BeforeTheRouteCountsGrowWithTheDaysToEaster(int days, string baskets, string carrots)
        {
            string[] box = Move(Utils.HolidayDateTime().AddDays(days));

            Assert.Equal(new[] { "Status", Utils.HOME_RESTING, "Baskets Prepared", baskets, carrots, "Current Location", Utils.HOME_LOCATION }, box);
        }

        [Theory]
        [InlineData(6, "Stop A", Utils.HOME_LOCATION, 0, 0)]
        [InlineData(20, "Stop B", "Stop A", 1003, 1018)]
        [InlineData(24 + 9, Utils.HOME_LOCATION, Utils.LAST_STOP, 6003, 6018)]
        public void OnTheRouteTheBoxShowsTheStopAndTheOneBefore(double hoursAfterEve, string current, string last, long basketsLow, long basketsHigh)
        {
            string[] box = Move(Utils.HolidayEveDateTime().AddHours(hoursAfterEve));

            // The basket count is checked as a range because the timer may add to it between the
            // move and the read.
            Assert.Equal(new[] { "Current Location", current, "Baskets Delivered" }, box[..3]);
            Assert.InRange(Count(box[3]), basketsLow, basketsHigh);
            Assert.Equal(new[] { "Last Stop", last }, box[5..]);
        }

        [Fact]
        public void TimePastEveryIntervalLeavesTheBoxAsItWas()
        {
            // The second time is past every interval of the route, so the box should still show
            // Stop B from the 20-hour move.
            string[] box = Move(Utils.HolidayEveDateTime().AddHours(20), Utils.HolidayDateTime().AddDays(11));

            Assert.Equal(new[] { "Current Location", "Stop B", "Baskets Delivered" }, box[..3]);
            Assert.Equal(new[] { "Last Stop", "Stop A" }, box[5..]);
        }

        [Fact]
        public void AfterTheLastStopAllBasketsAreDelivered()
        {
            string[] box = Ticked(Utils.HolidayEveDateTime().AddHours(24 + 9)).after;

            Assert.Equal(Utils.LAST_STOP, box[6]);
            // The expected total is formatted in the current culture, just as the label is.
            Assert.Equal(string.Format("{0:n0}", 3146949802), box[3]);
        }

        [Fact]
        public void BasketsCountOnWhereDigitsAreGroupedWithDots()
        {
            Phone.Start();
            // Ticked runs inside InCulture, so both reads format numbers in de-DE. The count after
            // the tick must be no lower than the first count and no higher than the range's upper
            // bound plus two.
            Phone.InCulture("de-DE", () =>
            {
                var (box, after) = Ticked(Utils.HolidayEveDateTime().AddHours(20));

                Assert.Equal("Stop B", after[1]);
                Assert.InRange(Count(after[3], "de-DE"), Count(box[3], "de-DE"), 1018 + 2 * 2);
            });
        }

        [Fact]
        public void LeavingTheTrackerStopsItsTimers()
        {
            string[] box = Move(Utils.HolidayEveDateTime().AddHours(24 + 9));
            // "back" leaves the page; an unchanged box after a tick shows that its timers stopped.
            TextPlatform.Command("back");

            Assert.Equal(box, StatusBoxAfterATick());
        }

        [Fact]
        public void MusicButtonTogglesTheSongAndTheSetting()
        {
            Phone.Start();
            Phone.Tap("Tracker");
            // Phone.Start deletes the saved settings, so the tracker opens with the song playing;
            // each tap on the image flips both the player and the stored "Y"/"N".
            Assert.True(CrossSimpleAudioPlayer.Current.IsPlaying);

            Phone.Tap("[image]");
            Assert.False(CrossSimpleAudioPlayer.Current.IsPlaying);
            Assert.Equal("N", Phone.Property(Utils.MUSIC_PLAYING));

            Phone.Tap("[image]");
            Assert.True(CrossSimpleAudioPlayer.Current.IsPlaying);
            Assert.Equal("Y", Phone.Property(Utils.MUSIC_PLAYING));
        }
    }
}
