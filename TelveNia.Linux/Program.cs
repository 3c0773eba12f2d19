using System;
using TelveNia.Platform;
using Tracker.DAL;
using Xamarin.Forms;

namespace TelveNia.Linux
{
    /// <summary>
    /// The platform head for this machine, as TelveNia.Android is for a phone: it sets up the
    /// platform (here the text-mode stand-in in stubs/), registers the platform's services and
    /// runs the shared App.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Start();
            TextPlatform.Run(Console.In);
        }

        public static string Start()
        {
            TextPlatform.Init();
            DependencyService.Register<TrackerDatabase.IFileAccessHelper, FileAccessHelper>();
            return TextPlatform.Start(() => new App());
        }
    }
}
