// Stand-in for the calls the app makes into Xamarin.Essentials. The served package's only build
// that loads here throws NotImplementedInReferenceAssemblyException for them (its real builds are
// per phone OS), and the OS's browser and mail composer are the host. Both calls hand the address
// on to Xamarin.Forms' Device.OpenUri, so the platform opens it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }

    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public EmailBodyFormat BodyFormat { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        /// <summary>Opens the mail composer as a mailto: address with the recipients and subject.</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            string to = string.Join(",", message.To ?? new List<string>());
            Device.OpenUri(new Uri("mailto:" + to + "?subject=" + Uri.EscapeDataString(message.Subject ?? "")));
            return Task.CompletedTask;
        }
    }
}
