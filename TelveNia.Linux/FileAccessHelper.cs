using System;
using System.IO;
using Tracker.DAL;

namespace TelveNia.Linux
{
    /// <summary>
    /// Gives the app its route database: the one shipped beside the program, copied once into the
    /// user's data folder so that the app may write to it.
    /// </summary>
    public class FileAccessHelper : TrackerDatabase.IFileAccessHelper
    {
        public string GetDBPathAndCreateIfNotExists(string dbName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TelveNia");
            string path = Path.Combine(folder, dbName);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(folder);
                File.Copy(Path.Combine(AppContext.BaseDirectory, dbName), path);
            }

            return path;
        }
    }
}
