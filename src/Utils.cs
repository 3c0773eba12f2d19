/*
 * Shared helpers: Gregorian Easter computation and the holiday dates derived from it in US Eastern
 * time, embedded resource streams, string application properties read as yes/no flags, the
 * per-platform ad unit choice, and a timer tied to page visibility. HolidayDateTime and
 * HolidayEveDateTime both rest on GetESTNow, so the target holiday rolls over to next year's
 * Easter a week after this year's.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace TelveNia
{
    class Utils
    {
        // when no holiday
        public const string HOME_RESTING = "Preparing for Easter";
        public const string HOME_LOCATION = "Easter Island";
        // Pago Pago, American Samoa
        public const string LAST_STOP = "Pago Pago, American Samoa";
        // Android Component
        public const string AD_UNIT_ID_ANDROID = "ca-app-pub-0000000000000000/0000000000";
        // IOS Component
        public const string AD_UNIT_ID_IOS = "ca-app-pub-0000000000000000/0000000001";
        // Test Component
        public const string AD_UNIT_ID_TEST = "ca-app-pub-3940256099942544/6300978111";
        // removing ads
        public const string NO_ADS = "easterbunny_tracker_remove_ads";
        // set the music
        public const string MUSIC_PLAYING = "music_playing";

        /// <summary>
        /// Computes Gregorian Easter Sunday with integer arithmetic. Golden number, century
        /// corrections and epact give the paschal full moon, then the weekday term steps to Sunday.
        /// The day is counted from March 1, so 33 becomes April 2.
        /// </summary>
        public static DateTime EasterDateTime(int year)
        {
            int _goldenNumber = year % 19;
            int _century = year / 100;
            int _epactSum = _century - _century / 4 - (8 * _century + 13) / 25 + 19 * _goldenNumber + 15;
            int _epact = _epactSum % 30;
            // The /28 terms are 1 only when the epact is 28 or 29. Then 29 becomes 28, and 28
            // becomes 27 when the golden number exceeds 10.
            int _paschalDays = _epact - _epact / 28 * (1 - _epact / 28 * (29 / (_epact + 1)) * ((21 - _goldenNumber) / 11));
            int day = _paschalDays - (year + year / 4 + _paschalDays + 2 - _century + _century / 4) % 7 + 28;
            int month = 3;

            // easter sunday falls in April
            if (day > 31)
            {
                month++;
                day -= 31;
            }

            // Easter Sunday!!
            return new DateTime(year, month, day);
        }

        public static DateTime HolidayDateTime()
        {
            DateTime holiday;
            DateTime now = GetESTNow();

            // This year's Easter is kept until midnight starting the Sunday after it; from then on
            // next year's date is returned.
            if (now > EasterDateTime(now.Year).AddDays(7))
            {
                holiday = EasterDateTime(now.Year + 1);
            }
            else
            {
                holiday = EasterDateTime(now.Year);
            }

            return holiday;
        }

        public static DateTime HolidayEveDateTime()
        {
            // The eve is the holiday date less one day, also at midnight.
            return HolidayDateTime().Subtract(new TimeSpan(1, 0, 0, 0));
        }

        public static DateTime GetESTNow()
        {
            // eastern time
            DateTime utcNow = DateTime.UtcNow;
            // This is an IANA zone id, and ConvertTimeFromUtc applies daylight saving for the
            // given instant.
            TimeZoneInfo est = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");

            return TimeZoneInfo.ConvertTimeFromUtc(utcNow, est);
        }

        public static Stream GetStream(string embeddedResource)
        {
            return typeof(Utils).GetTypeInfo().Assembly.GetManifestResourceStream(embeddedResource);
        }

        public static bool GetApplicationPropertyBoolValue(string key)
        {
            // A missing key gives an empty string, so unset flags read false. Upper-casing makes
            // y, yes and Yes count as true.
            string ret = GetApplicationPropertyStringValue(key).ToUpper();

            if ("Y" == ret || "YES" == ret)
            {
                return true;
            }

            return false;
        }

        private static string GetApplicationPropertyStringValue(string key)
        {
            string ret = string.Empty;

            if (Application.Current.Properties.ContainsKey(key))
            {
                ret = Application.Current.Properties[key].ToString();
            }

            return ret;
        }

        public static string GetAdUnitID()
        {
            // Android and iOS get their own unit ids; any other platform gets the third constant.
            if ("Android" == Device.RuntimePlatform)
            {
                return AD_UNIT_ID_ANDROID;
            }
            else if ("iOS" == Device.RuntimePlatform)
            {
                return AD_UNIT_ID_IOS;
            }

            // if we're at a loss?  default to test unit
            return AD_UNIT_ID_TEST;
        }

        public static void SetApplicationProperty(string key, object value)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                // Overwrites an existing key or adds a new one. The "Y" and "N" strings stored for
                // music are what GetApplicationPropertyBoolValue reads back.
                Application.Current.Properties[key] = value;
            }
            else
            {
                Application.Current.Properties.Add(key, value);
            }
        }

        /// <summary>
        /// Device.StartTimer for a page's own timer: it stops at its first tick after the page has
        /// disappeared, and starts again when the page appears.
        /// </summary>
        public static void StartPageTimer(Page page, TimeSpan interval, Func<bool> callback)
        {
            // The shown flag tracks visibility. The ticking flag records whether a Device timer is
            // still alive, so Appearing starts a new one only after the old one has stopped, never
            // two at once.
            bool shown = true;
            bool ticking = true;
            page.Appearing += (s, e) =>
            {
                shown = true;
                if (!ticking)
                {
                    ticking = true;
                    Device.StartTimer(interval, Tick);
                }
            };
            page.Disappearing += (s, e) => shown = false;
            Device.StartTimer(interval, Tick);

            // When shown is false the callback is skipped and false ends the Device timer on that
            // tick. A callback returning false also stops it, and it restarts on the next
            // Appearing.
            bool Tick() => ticking = shown && callback();
        }
    }
}
