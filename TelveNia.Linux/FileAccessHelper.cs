using System;
using System.IO;
using TelveNia.Platform;
using Tracker.DAL;

namespace TelveNia.Linux
{
    /// <summary>
    /// Gives the app its route database: the one shipped beside the program, copied once into the
    /// platform's data folder for the app so that the app may write to it.
    /// </summary>
    public class FileAccessHelper : TrackerDatabase.IFileAccessHelper
    {
        public string GetDBPathAndCreateIfNotExists(string dbName)
        {
            string path = Path.Combine(TextPlatform.DataFolder, dbName);
            if (!File.Exists(path))
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, dbName), path);
            }

            return path;
        }
    }
}
