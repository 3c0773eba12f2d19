/*
 * Builds a page of collapsible questions and answers. The constructor first puts a logo image in
 * the navigation bar. For each question it then creates three things: a styled question label from
 * SetQuestion, a hidden answer label from SetAnswer, and a tap recognizer from SetTap that shows
 * or hides that answer. The recognizer is attached to the question label, so tapping the question
 * toggles its own answer. All pairs are placed in one vertical StackLayout inside a ScrollView,
 * which becomes the page content. The pairs share no state; each recognizer only holds a reference
 * to its own answer label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAQs : ContentPage
	{
		/// <summary>
		/// Builds the whole page in code. Any text that uses Utils date values is formatted once
		/// here, so it shows the values from the moment the page was created.
		/// </summary>
		public FAQs ()
		{
            // A StackLayout holds the logo image that is used as the navigation bar title.
            StackLayout titleView = new StackLayout();

            // ImageSource.FromStream takes a factory delegate, so Utils.GetStream is called when
            // the image source loads its data, not at this line. The resource name is the
            // embedded-resource path passed straight to Utils.GetStream.
            Image titleImg = new Image()
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.title_logo.png")),
                HeightRequest = 45
            };
            titleView.Children.Add(titleImg);
            // SetTitleView replaces the text title with the logo. It only takes effect when this
            // page is shown inside a NavigationPage.
            NavigationPage.SetTitleView(this, titleView);

            #region On SetQuestion
            // Every block below follows the same pattern. Create the question label, create its
            // hidden answer label, build a tap recognizer bound to that answer, then add the
            // recognizer to the question label. Adding a new FAQ entry means repeating all four
            // steps and adding both labels to the StackLayout children further down.
            Label whereDoesTheEasterBunnyLive = SetQuestion("Where does the Easter Bunny live?");
            Label whereDoesTheEasterBunnyLiveAnswer = SetAnswer("The Easter Bunny lives in a top - secret location.Contrary to popular belief, the Easter Bunny does not live on Easter Island, " +
                "a remote island located in the southeastern Pacific Ocean.The name “Easter Island” was given by Dutch explorer Jacob Roggeveen, who encountered the island on Easter Sunday April 5, 1722.While the Easter Bunny’s exact home is unknown, " +
                "the Easter Bunny begins delivering eggs and candy from the South Pacific and travels west all the way to the United States, visiting other countries along the way.");
            var whereDoesTheEasterBunnyLiveTap = SetTap(whereDoesTheEasterBunnyLiveAnswer);
            whereDoesTheEasterBunnyLive.GestureRecognizers.Add(whereDoesTheEasterBunnyLiveTap);

            // The year comes from Utils.HolidayDateTime() and is filled in when the page is built.
            // The question text stays the same until the page is created again.
            Label whenDoesTheTrackerStart = SetQuestion($"When does the Easter Bunny Tracker start in {Utils.HolidayDateTime().Year}?");
            // The "MMMM dd, yyyy" format gives the full month name, a two-digit day and a
            // four-digit year. A fifth day of the month is written as "05", and the month name
            // follows the current culture because no culture is passed.
            Label whenDoesTheTrackerStartAnswer = SetAnswer($"The Easter Bunny Tracker will begin tracking the Easter Bunny as early as 5 AM Eastern Time (2 AM Pacific Time) on Easter Eve morning, Saturday, {Utils.HolidayEveDateTime().ToString("MMMM dd, yyyy")}. " +
                "It changes every year. Our Easter Bunny Tracker provides real time interactive updates as soon as the Easter Bunny begins delivering eggs and candy across the globe.");
            var whenDoesTheTrackerStartTap = SetTap(whenDoesTheTrackerStartAnswer);
            whenDoesTheTrackerStart.GestureRecognizers.Add(whenDoesTheTrackerStartTap);

            // Utils.HolidayDateTime() is called separately for the question year and for the
            // answer's year and date, so both labels use whatever that method returns at
            // construction time.
            Label whenIsEaster = SetQuestion($"When is Easter {Utils.HolidayDateTime().Year}?");
            Label whenIsEasterAnswer = SetAnswer($"Easter {Utils.HolidayDateTime().Year} is on Sunday, {Utils.HolidayDateTime().ToString("MMMM dd, yyyy")}.");
            var whenIsEasterTap = SetTap(whenIsEasterAnswer);
            whenIsEaster.GestureRecognizers.Add(whenIsEasterTap);

            Label whatColorIsTheEasterBunny = SetQuestion("What color is the Easter Bunny?");
            Label whatColorIsTheEasterBunnyAnswer = SetAnswer("Depending on the time of year, the Easter Bunny’s fur can be a different color. The Easter Bunny is a hare and hares have the ability to change color. For example, during the winter, the snowshoe hare’s fur is white, but during the summer it’s brown.");
            var whatColorIsTheEasterBunnyTap = SetTap(whatColorIsTheEasterBunnyAnswer);
            whatColorIsTheEasterBunny.GestureRecognizers.Add(whatColorIsTheEasterBunnyTap);

            Label howOldIsTheEasterBunny = SetQuestion("How old is the Easter Bunny?");
            Label howOldIsTheEasterBunnyAnswer = SetAnswer("Scientists put the age of the Easter Bunny between 400 and 500 years old. " +
                "So that means the Easter Bunny was born sometime between 1515 and 1615. " +
                "Stories about the Easter Bunny began taking shape in the late 1600s.");
            var howOldIsTheEasterBunnyTap = SetTap(howOldIsTheEasterBunnyAnswer);
            howOldIsTheEasterBunny.GestureRecognizers.Add(howOldIsTheEasterBunnyTap);

            Label whatNightDoesTheEasterBunnyCome = SetQuestion("What night does the Easter Bunny come?");
            Label whatNightDoesTheEasterBunnyComeAnswer = SetAnswer("The Easter Bunny usually delivers gifts late on the Saturday night before Easter Sunday, known as Easter eve. " + 
                    "Easter Eve is the day immediately before Easter Sunday.");
            var whatNightDoesTheEasterBunnyComeTap = SetTap(whatNightDoesTheEasterBunnyComeAnswer);
            whatNightDoesTheEasterBunnyCome.GestureRecognizers.Add(whatNightDoesTheEasterBunnyComeTap);

            Label whatDoesTheEasterBunnyLookLike = SetQuestion("What does the Easter Bunny look like?");
            Label whatDoesTheEasterBunnyLookLikeAnswer = SetAnswer("The TelveNia Team has observers in the field each Easter that claim to have seen the Easter Bunny. The Easter Bunny looks like a large rabbit and walks upright. The Easter Bunny is very fast and has strong hind legs to run and jump quickly over big distances. The Easter Bunny also has long ears. To avoid detection, the Easter Bunny can blend into the environment by changing coat colors.");
            var whatDoesTheEasterBunnyLookLikeTap = SetTap(whatDoesTheEasterBunnyLookLikeAnswer);
            whatDoesTheEasterBunnyLookLike.GestureRecognizers.Add(whatDoesTheEasterBunnyLookLikeTap);

            Label howTallIsTheEasterBunny = SetQuestion("How tall is the Easter Bunny?");
            Label howTallIsTheEasterBunnyAnswer = SetAnswer("The Easter Bunny is said to be anywhere between 3 and 6 feet tall.");
            var howTallIsTheEasterBunnyTap = SetTap(howTallIsTheEasterBunnyAnswer);
            howTallIsTheEasterBunny.GestureRecognizers.Add(howTallIsTheEasterBunnyTap);

            Label whatIsTheEasterBunnysTelephoneNumber = SetQuestion("What is the Easter Bunny's telephone number?");
            Label whatIsTheEasterBunnysTelephoneNumberAnswer = SetAnswer("The Easter Bunny’s telephone number is not published.");
            var whatIsTheEasterBunnysTelephoneNumberTap = SetTap(whatIsTheEasterBunnysTelephoneNumberAnswer);
            whatIsTheEasterBunnysTelephoneNumber.GestureRecognizers.Add(whatIsTheEasterBunnysTelephoneNumberTap);

            Label howDoesTheEasterBunnyTravel = SetQuestion("How does the Easter Bunny travel around the world?");
            Label howDoesTheEasterBunnyTravelAnswer = SetAnswer("A question on the mind of many children is how the Easter Bunny travels around the world. " +
                "Like Santa’s remarkable sleigh, some things just can’t be explained by science. " +
                "Despite extensive studies and research, researchers have not been able to pin down how the Easter Bunny travels around the world in 24 hours. " +
                "What is known is that the Easter Bunny is a hare and not a rabbit. Hares are generally faster and larger than rabbits and have very long and strong hind legs. " +
                " The physical characteristics give the Easter Bunny an advantage and allow the Easter Bunny to hop fast and far.");
            var howDoesTheEasterBunnyTravelTap = SetTap(howDoesTheEasterBunnyTravelAnswer);
            howDoesTheEasterBunnyTravel.GestureRecognizers.Add(howDoesTheEasterBunnyTravelTap);

            Label doesTheEasterBunnyHaveHelpers = SetQuestion("Does the Easter Bunny have helpers?");
            Label doesTheEasterBunnyHaveHelpersAnswer = SetAnswer("While Santa Claus has Christmas elves that acts as his helpers in the North Pole, it’s believed the Easter Bunny decorates eggs and fills candy without any help.");
            var doesTheEasterBunnyHaveHelpersTap = SetTap(doesTheEasterBunnyHaveHelpersAnswer);
            doesTheEasterBunnyHaveHelpers.GestureRecognizers.Add(doesTheEasterBunnyHaveHelpersTap);

            Label howDoesTheEasterBunnyGetIntoYourHouse = SetQuestion("How does the Easter Bunny get into your house?");
            Label howDoesTheEasterBunnyGetIntoYourHouseAnswer = SetAnswer("How does the Easter Bunny get into your house? That’s a question on the mind of many kids. The Easter Bunny has a magic key to get into your house.");
            var howDoesTheEasterBunnyGetIntoYourHouseTap = SetTap(howDoesTheEasterBunnyGetIntoYourHouseAnswer);
            howDoesTheEasterBunnyGetIntoYourHouse.GestureRecognizers.Add(howDoesTheEasterBunnyGetIntoYourHouseTap);

            Label whatIsTheEasterBunnysFavoriteFood = SetQuestion("What is the Easter Bunny's favorite food?");
            Label whatIsTheEasterBunnysFavoriteFoodAnswer = SetAnswer("The Easter Bunny’s favorite food is carrots. Carrots are a good source of nutrition and the Easter Bunny loves fresh carrots from the garden.");
            var whatIsTheEasterBunnysFavoriteFoodTap = SetTap(whatIsTheEasterBunnysFavoriteFoodAnswer);
            whatIsTheEasterBunnysFavoriteFood.GestureRecognizers.Add(whatIsTheEasterBunnysFavoriteFoodTap);

            Label howDoesTheEasterBunnyKnowWhereYouAre = SetQuestion("How does the Easter Bunny know where you are if you are not home at Easter?");
            Label howDoesTheEasterBunnyKnowWhereYouAreAnswer = SetAnswer("Many kids worry that the Easter Bunny won’t pay them a visit if they are traveling at Easter. Well, the good news is, there’s no need to be concerned. " +
                "Where the Easter Bunny delivers your gift, depends on a number of things, but the Easter Bunny always tries to do what’s best for the kids.");
            var howDoesTheEasterBunnyKnowWhereYouAreTap = SetTap(howDoesTheEasterBunnyKnowWhereYouAreAnswer);
            howDoesTheEasterBunnyKnowWhereYouAre.GestureRecognizers.Add(howDoesTheEasterBunnyKnowWhereYouAreTap);
            #endregion

            // The order of Children is the order shown on screen. Each question is placed right
            // before its answer, so an answer that becomes visible appears directly under the
            // question that was tapped.
            StackLayout stackLayout = new StackLayout
            {
                Children = {
                    whereDoesTheEasterBunnyLive,
                    whereDoesTheEasterBunnyLiveAnswer,

                    whenDoesTheTrackerStart,
                    whenDoesTheTrackerStartAnswer,

                    whenIsEaster,
                    whenIsEasterAnswer,

                    whatColorIsTheEasterBunny,
                    whatColorIsTheEasterBunnyAnswer,

                    howOldIsTheEasterBunny,
                    howOldIsTheEasterBunnyAnswer,

                    whatNightDoesTheEasterBunnyCome,
                    whatNightDoesTheEasterBunnyComeAnswer,

                    whatDoesTheEasterBunnyLookLike,
                    whatDoesTheEasterBunnyLookLikeAnswer,

                    howTallIsTheEasterBunny,
                    howTallIsTheEasterBunnyAnswer,

                    whatIsTheEasterBunnysTelephoneNumber,
                    whatIsTheEasterBunnysTelephoneNumberAnswer,

                    howDoesTheEasterBunnyTravel,
                    howDoesTheEasterBunnyTravelAnswer,

                    doesTheEasterBunnyHaveHelpers,
                    doesTheEasterBunnyHaveHelpersAnswer,

                    howDoesTheEasterBunnyGetIntoYourHouse,
                    howDoesTheEasterBunnyGetIntoYourHouseAnswer,

                    whatIsTheEasterBunnysFavoriteFood,
                    whatIsTheEasterBunnysFavoriteFoodAnswer,

                    howDoesTheEasterBunnyKnowWhereYouAre,
                    howDoesTheEasterBunnyKnowWhereYouAreAnswer,
                },
                Spacing = 0,
                Padding = new Thickness(10, 10, 10, 10),
                Orientation = StackOrientation.Vertical,
            };

            // Wrapping the stack in a ScrollView lets the list scroll once answers are revealed
            // and the content grows taller than the screen.
            ScrollView scrollView = new ScrollView();
            // The ScrollView is set as page content before it receives its child. Both assignments
            // happen inside the constructor, before the page is shown.
            Content = scrollView;
            scrollView.Content = stackLayout;

        }

        /// <summary>
        /// Creates a question label that looks like a link: blue, underlined, size 15. The 10-unit
        /// top margin separates it from the previous pair, and the label has no tap behavior until
        /// a recognizer from SetTap is added.
        /// </summary>
        private Label SetQuestion(string question) {
            return new Label
            {
                Text = question,
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.Blue,
                FontSize = 15,
                Margin = new Thickness(0d, 10, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// Creates an answer label with IsVisible set to false. A StackLayout gives hidden children
        /// no space, so collapsed answers leave no gap.
        /// </summary>
        private Label SetAnswer(string answer) {
            Label label = new Label();
            // The hidden starting state matters because SetTap only flips this flag. If the label
            // started visible, the first tap would hide the answer instead of showing it.
            label.IsVisible = false;
            label.Text = answer;
            label.FontSize = 15;
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.VerticalOptions = LayoutOptions.Center;
            return label;
        }

        /// <summary>
        /// Returns a new recognizer whose Tapped handler captures the given answer label in a
        /// closure. Each call makes a separate recognizer, so every question toggles only its own
        /// answer. If one recognizer were shared by several question labels, all of them would
        /// toggle the same answer.
        /// </summary>
        private TapGestureRecognizer SetTap(Label answer) {
            var tapAnswer = new TapGestureRecognizer();
            tapAnswer.Tapped += (sender, e) =>
            {
                // Flips the current visibility. The first tap shows the answer, the second hides
                // it, and so on, with no other state kept.
                answer.IsVisible = !answer.IsVisible;
            };
            return tapAnswer;
        }

    }
}
