/*
 * Holds app-wide state as static, lazily created singletons: eight black, vertically centred
 * labels in four caption/value pairs, and one TrackerDatabase. Each getter builds its object on
 * first access and returns that same instance on every later call, so any page or code that reads
 * or updates a label works on one shared view. The constructor loads the XAML resources and then
 * opens an Index page inside a NavigationPage.
 */
using System;
using Tracker;
using Tracker.DAL;
using Xamarin.Forms;

namespace TelveNia
{
    public partial class App : Application
    {
        /// <summary>
        /// Backing field for Database; stays null until the property is first read.
        /// </summary>
        static TrackerDatabase database;

        /// <summary>
        /// Each pair below is a fixed caption label and a value label meant to be updated; all are
        /// null until their property getter first runs.
        /// </summary>
        static Xamarin.Forms.Label statusLabel;
        static Xamarin.Forms.Label statusValueLabel;

        static Xamarin.Forms.Label actionLabel;
        static Xamarin.Forms.Label actionValueLabel;

        static Xamarin.Forms.Label foodEatenLabel;
        static Xamarin.Forms.Label foodEatenValueLabel;

        static Xamarin.Forms.Label locationLabel;
        static Xamarin.Forms.Label locationValueLabel;

        /// <summary>
        /// Lazy getter: the first call creates the label, and later calls return the same object
        /// rather than a new one.
        /// </summary>
        public static Xamarin.Forms.Label StatusLabel
        {
            get
            {
                if (statusLabel == null)
                {
                    statusLabel = new Xamarin.Forms.Label { Text = "Status", TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center };
                }

                return statusLabel;
            }
        }

        public static Xamarin.Forms.Label StatusValueLabel
        {
            get
            {
                if (statusValueLabel == null)
                {
                    // The value starts from the Utils.HOME_RESTING constant instead of an empty
                    // string, so the status has a value before any update.
                    statusValueLabel = new Xamarin.Forms.Label { Text = Utils.HOME_RESTING, TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center };
                }

                return statusValueLabel;
            }
        }

        public static Xamarin.Forms.Label ActionLabel
        {
            get
            {
                if (actionLabel == null)
                {
                    actionLabel = new Xamarin.Forms.Label { Text = "Baskets Delivered", TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center };
                }

                return actionLabel;
            }
        }

        public static Xamarin.Forms.Label ActionValueLabel
        {
            get
            {
                if (actionValueLabel == null)
                {
                    // Starts empty, as does FoodEatenValueLabel; nothing is shown until other code
                    // assigns Text.
                    actionValueLabel = new Xamarin.Forms.Label { Text = "", TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center };
                }

                return actionValueLabel;
            }
        }

        public static Xamarin.Forms.Label FoodEatenLabel
        {
            get
            {
                if (foodEatenLabel == null)
                {
                    foodEatenLabel = new Xamarin.Forms.Label { Text = "Carrots Eaten", TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center };
                }

                return foodEatenLabel;
            }
        }

        public static Xamarin.Forms.Label FoodEatenValueLabel
        {
            get
            {
                if (foodEatenValueLabel == null)
                {
                    foodEatenValueLabel = new Xamarin.Forms.Label { Text = "", TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center };
                }

                return foodEatenValueLabel;
            }
        }

        public static Xamarin.Forms.Label LocationLabel
        {
            get
            {
                if (locationLabel == null)
                {
                    locationLabel = new Xamarin.Forms.Label { Text = "Last Stop", TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center};
                }

                return locationLabel;
            }
        }

        public static Xamarin.Forms.Label LocationValueLabel
        {
            get
            {
                if (locationValueLabel == null)
                {
                    // Like StatusValueLabel, this starts from a Utils constant (HOME_LOCATION)
                    // rather than empty.
                    locationValueLabel = new Xamarin.Forms.Label { Text = Utils.HOME_LOCATION, TextColor = Xamarin.Forms.Color.Black, VerticalOptions = LayoutOptions.Center };
                }

                return locationValueLabel;
            }
        }

        /// <summary>
        /// The TrackerDatabase is constructed on first access only, not when the app starts, and
        /// all callers share that one instance.
        /// </summary>
        public static TrackerDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new TrackerDatabase();
                }

                return database;
            }
        }

        public App()
        {
            // Must run before MainPage is set so that the resources defined in App.xaml are
            // loaded.
            InitializeComponent();
            // Wrapping Index in a NavigationPage provides the navigation bar that pages such as
            // Blog use for their title view.
            MainPage = new NavigationPage(new Index());
        }

        /// <summary>
        /// The lifecycle hooks are left empty, so starting, sleeping and resuming do nothing beyond
        /// the base behaviour.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
