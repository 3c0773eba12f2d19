/*
 * These tests check Easter Sunday dates for several years, and which stored strings read as true.
 * The assembly attribute turns off parallel runs in every test class, because Phone and the app
 * are shared process-wide state.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelveNia.Tests
{
    public class UtilsTests
    {
        [Theory]
        [InlineData(2024, 3, 31)]
        [InlineData(2025, 4, 20)]
        [InlineData(2285, 3, 22)]
        [InlineData(2038, 4, 25)]
        public void EasterDateTimeGivesEasterSunday(int year, int month, int day)
        {
            Assert.Equal(new DateTime(year, month, day), Utils.EasterDateTime(year));
        }

        [Theory]
        [InlineData("Y", true)]
        [InlineData("yEs", true)]
        [InlineData("Yeah", false)]
        [InlineData(null, false)]
        public void PropertyReadsTrueOnlyForYOrYesInAnyCase(string value, bool expected)
        {
            // Start deletes the saved properties, so the null case reads a key that was never set
            // and must give false.
            Phone.Start();
            if (value != null)
            {
                Utils.SetApplicationProperty("test_flag", value);
            }

            Assert.Equal(expected, Utils.GetApplicationPropertyBoolValue("test_flag"));
        }
    }
}
