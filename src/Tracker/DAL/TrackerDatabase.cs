/*
 * Gives access to one SQLite database file shared by every instance. It uses a static, lazily
 * opened connection whose path comes from an IFileAccessHelper found through DependencyService.
 * The methods read the bunny-pin and egg-pin tables or insert a bunny pin, and each returns
 * sqlite-net's pending task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using TelveNia.Models;
using Xamarin.Forms;

namespace Tracker.DAL
{
    public class TrackerDatabase
    {
        /// <summary>
        /// ReadWrite together with Create opens the file or creates it if absent. SharedCache lets
        /// connections in this process share one cache.
        /// </summary>
        public const SQLiteOpenFlags Flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache;

        /// <summary>
        /// Lazy&lt;T&gt; is thread-safe by default, so the connection is created once even if
        /// several calls arrive at once. An IFileAccessHelper must be registered with
        /// DependencyService before the first query. storeDateTimeAsTicks saves DateTime values as
        /// tick counts.
        /// </summary>
        private static readonly Lazy<SQLiteAsyncConnection> lazyInitializer = new Lazy<SQLiteAsyncConnection>(() =>
        {
            return new SQLiteAsyncConnection(
                DependencyService.Get<IFileAccessHelper>().GetDBPathAndCreateIfNotExists("TelveNia.db"),
                Flags, storeDateTimeAsTicks: true);
        });

        /// <summary>
        /// Returns the database handle using lazy initialization.
        /// </summary>
        static SQLiteAsyncConnection Database => lazyInitializer.Value;

        public TrackerDatabase()
        {
        }

        public Task<List<BunnyPin>> GetBunnyPinAsync()
        {
            return Database.Table<BunnyPin>().ToListAsync();
        }

        public Task<List<EggPin>> GetEggPinAsync()
        {
            return Database.Table<EggPin>().ToListAsync();
        }

        public Task<List<EggPin>> GetEggPinAsync(decimal marker)
        {
            // The comparison is strict. For example, with marker 5 a pin at 4.9 is returned but
            // one at 5 is not.
            return Database.Table<EggPin>().Where(e => e.BunnyPinMarker < marker).ToListAsync();
        }

        public Task<int> SaveBunnyPinAsync(BunnyPin bunnyPin)
        {
            // The returned int is the number of rows inserted.
            return Database.InsertAsync(bunnyPin);
        }


        /// <summary>
        /// Because this interface is nested, platform implementations must name it as
        /// TrackerDatabase.IFileAccessHelper.
        /// </summary>
        public interface IFileAccessHelper
        {
            string GetDBPathAndCreateIfNotExists(string dbName);
        }
    }
}
