/*
 * Checks the route database through App.Database: a saved BunnyPin reads back with its fields, and
 * the marker query for egg pins keeps only those strictly below the marker.
 */
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using TelveNia.Linux;
using TelveNia.Models;
using Xunit;

namespace TelveNia.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public async Task SavedBunnyPinIsReadBack()
        {
            Phone.Start();
            var pin = new BunnyPin { Marker = 99.5m, Day = "Sunday", Time = "9:00 AM", Location = "Test Stop", BasketsDeliveredLow = 7 };

            Assert.Equal(1, await App.Database.SaveBunnyPinAsync(pin));

            BunnyPin read = (await App.Database.GetBunnyPinAsync()).Single(p => p.Id == pin.Id);
            Assert.Equal(("Test Stop", 99.5m, 7L), (read.Location, read.Marker, read.BasketsDeliveredLow));
        }

        [Fact]
        public async Task EggPinsBeforeAMarkerAreStrictlyBeforeIt()
        {
            Phone.Start();
            // Writes two egg pins straight into the database file that FileAccessHelper puts in
            // the data folder, one just below the marker 7 and one at it, so the boundary case is
            // present whatever rows the shared file already holds.
            using (var connection = new SQLiteConnection(new FileAccessHelper().GetDBPathAndCreateIfNotExists("TelveNia.db")))
            {
                connection.Insert(new EggPin { BunnyPinMarker = 6.9m });
                connection.Insert(new EggPin { BunnyPinMarker = 7m });
            }

            var all = await App.Database.GetEggPinAsync();
            var before = await App.Database.GetEggPinAsync(7m);

            Assert.Contains(before, e => e.BunnyPinMarker == 6.9m);
            Assert.Equal(all.Count(e => e.BunnyPinMarker < 7m), before.Count);
            Assert.Contains(all, e => e.BunnyPinMarker == 7m);
            Assert.DoesNotContain(before, e => e.BunnyPinMarker >= 7m);
        }
    }
}
