// Stand-in for a Xamarin.Forms platform (Android, iOS, GTK, WPF), none of which is served here, and
// whose renderers are not rebuilt. It does for the app what a phone's platform does, in text: one
// main thread with a queue for BeginInvokeOnMainThread and the timers, Application.Properties kept
// in a file in the user's data folder, alerts answered, Appearing and Disappearing sent as pages
// show and go, and the current page shown as text, one line a view, each tappable thing numbered.
// Commands: tap N, back, show, quit; leaving sends the app to sleep, which saves its properties.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TelveNia.Platform
{
    public static class TextPlatform
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly StringBuilder captured = new StringBuilder();
        static Thread mainThread;
        static Action whenSettled;

        /// <summary>Sets up the platform and starts its main thread; later calls do nothing.</summary>
        public static void Init()
        {
            if (mainThread != null)
            {
                return;
            }

            mainThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Device.PlatformServices = new Services();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            MessagingCenter.Subscribe<Page, AlertArguments>(queue, "Xamarin.SendAlert", (page, alert) =>
            {
                Write($"alert: {alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });
            mainThread.Start();
        }

        /// <summary>Creates the app on the main thread and shows its main page.</summary>
        public static string Start(Func<Application> createApp)
        {
            return Invoke(() =>
            {
                Page main = createApp().MainPage;
                if (main is NavigationPage navigation)
                {
                    navigation.Pushed += (s, e) =>
                    {
                        var stack = navigation.Navigation.NavigationStack;
                        stack[stack.Count - 2].SendDisappearing();
                        e.Page.IsPlatformEnabled = true;
                        e.Page.SendAppearing();
                    };
                    navigation.Popped += (s, e) =>
                    {
                        e.Page.SendDisappearing();
                        navigation.CurrentPage.SendAppearing();
                    };
                }

                main.IsPlatformEnabled = CurrentPage.IsPlatformEnabled = true;
                main.SendAppearing();
            });
        }

        /// <summary>Runs one command as <see cref="Invoke"/> runs an action.</summary>
        public static string Command(string line)
        {
            string[] words = line.Trim().Split(' ');
            return Invoke(() =>
            {
                if (words[0] == "tap" && int.TryParse(words.Last(), out int number))
                {
                    var tappable = Views().Where(v => v.Tap != null).ToList();
                    if (number < 1 || number > tappable.Count)
                    {
                        Write($"no {number} to tap");
                        return;
                    }

                    tappable[number - 1].Tap();
                }
                else if (words[0] == "back")
                {
                    (Application.Current.MainPage as NavigationPage)?.PopAsync();
                }
                else if (words[0] != "show")
                {
                    Write("commands: tap N, back, show, quit");
                }
            });
        }

        /// <summary>
        /// Reads commands, one a line, until quit or the end of the input; then sends the app to
        /// sleep, as a phone does when the app is left, which saves its properties.
        /// </summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                Command(line);
            }

            Device.InvokeOnMainThreadAsync(() => Application.Current.SendSleepAsync()).Wait();
        }

        /// <summary>The app's own folder in the user's data folder, made when asked for.</summary>
        public static string DataFolder => Directory.CreateDirectory(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TelveNia")).FullName;

        /// <summary>The page the user sees: the main page, or the top of its navigation.</summary>
        public static Page CurrentPage
        {
            get
            {
                Page page = Application.Current.MainPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }

                return page;
            }
        }

        /// <summary>
        /// Runs the action on the main thread and waits until the work it started has settled;
        /// returns what was written meanwhile, the page shown last.
        /// </summary>
        public static string Invoke(Action action)
        {
            var done = new ManualResetEventSlim();
            string output = null;
            queue.Add(() =>
            {
                lock (captured)
                {
                    captured.Clear();
                }

                action();
                whenSettled = () =>
                {
                    Write(string.Join(Environment.NewLine, Views().Select(v => v.Text)));
                    lock (captured)
                    {
                        output = captured.ToString();
                    }

                    done.Set();
                };
            });
            done.Wait();
            return output;
        }

        static void Write(string text)
        {
            Console.WriteLine(text);
            lock (captured)
            {
                captured.AppendLine(text);
            }
        }

        /// <summary>
        /// Runs the queue; once it has stood empty for a moment after a command, shows the page.
        /// </summary>
        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            while (true)
            {
                if (queue.TryTake(out Action action, whenSettled == null ? Timeout.Infinite : 50))
                {
                    action();
                }
                else
                {
                    Action settled = whenSettled;
                    whenSettled = null;
                    settled();
                }
            }
        }

        class View
        {
            public string Text;
            public Action Tap;
        }

        static List<View> Views()
        {
            var views = new List<View> { new View { Text = "== " + CurrentPage.GetType().Name + " ==" } };
            if (NavigationPage.GetHasNavigationBar(CurrentPage))
            {
                Walk(NavigationPage.GetTitleView(CurrentPage), views);
            }

            Walk(CurrentPage, views);
            int number = 0;
            foreach (View view in views.Where(v => v.Tap != null))
            {
                view.Text = $"[{++number}] {view.Text}";
            }

            return views;
        }

        static void Walk(Element element, List<View> views)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
            {
                return;
            }

            PropertyInfo adUnit = element.GetType().GetProperty("AdUnitId");
            switch (element)
            {
                case Button button:
                    views.Add(new View { Text = string.IsNullOrEmpty(button.Text) ? "[image]" : button.Text, Tap = button.SendClicked });
                    break;
                case Label label:
                    var taps = label.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    views.Add(new View { Text = label.Text, Tap = taps.Count == 0 ? (Action)null : () => taps.ForEach(t => t.SendTapped(label)) });
                    break;
                case Image _:
                    views.Add(new View { Text = "[image]" });
                    break;
                case WebView web:
                    string html = (web.Source as HtmlWebViewSource)?.Html;
                    string address = string.Join(" ", ((web.Source as UrlWebViewSource)?.Url ?? html ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                    views.Add(new View { Text = $"[web {(address.Length > 60 ? address.Substring(0, 60) + "..." : address)}]" });
                    foreach (Match link in Regex.Matches(html ?? "", "href=\"([^\"]*)\""))
                    {
                        views.Add(new View { Text = "link " + link.Groups[1].Value, Tap = () => FollowLink(web, link.Groups[1].Value) });
                    }

                    break;
                case Xamarin.Forms.View ad when adUnit != null:
                    views.Add(new View { Text = $"[ad {adUnit.GetValue(ad)}]" });
                    break;
            }

            foreach (Element child in element.LogicalChildren)
            {
                Walk(child, views);
            }
        }

        /// <summary>A link clicked in a web view: the app may cancel it, else the view goes there.</summary>
        static void FollowLink(WebView web, string address)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, address);
            ((IWebViewController)web).SendNavigating(navigating);
            if (!navigating.Cancel)
            {
                web.Source = address;
            }
        }

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Add(() => d(state));
            }
        }

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => "Text";

            public void BeginInvokeOnMainThread(Action action)
            {
                queue.Add(action);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => queue.Add(() =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            public void OpenUriAction(Uri uri)
            {
                Write($"open: {uri}");
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                return 14;
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest(new Size(0, 0));
            }

            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        /// <summary>Keeps Application.Properties in a file in the user's data folder, as a phone keeps them.</summary>
        class PropertiesFile : IDeserializer
        {
            static string FilePath => Path.Combine(DataFolder, "properties.xml");
            static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> properties = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    using (Stream stream = File.OpenRead(FilePath))
                    {
                        properties = (IDictionary<string, object>)serializer.ReadObject(stream);
                    }
                }

                return Task.FromResult(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using (Stream stream = File.Create(FilePath))
                {
                    serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                }

                return Task.CompletedTask;
            }
        }
    }
}
