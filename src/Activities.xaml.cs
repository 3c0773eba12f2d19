/*
 * Builds a scrollable activities page in code. It uses the same logo title view, then four
 * sections. Each section has a header row (an icon beside a bold title), an underlined link label
 * and a description. A link label is made tappable by attaching a TapGestureRecognizer whose
 * handler opens the address through Launcher.OpenAsync. SetTitle, SetLink and SetDescription fix
 * the styling of each kind of label. All pieces are placed in a fixed order in one vertical stack,
 * and that stack is wrapped in a ScrollView.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Activities : ContentPage
    {
        #region CTOR

        /// <summary>
        /// Constructor.
        /// </summary>
        public Activities()
        {
            {
                var stackLayout = new StackLayout();
                var logo = new Image()
                {
                    Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.title_logo.png")),
                    HeightRequest = 45,
                };
                stackLayout.Children.Add(logo);
                NavigationPage.SetTitleView(this, stackLayout);
            }

            // No height or width is requested, so the icon is drawn at the image's own size.
            Image activitiesIcon = new Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Activities.activities.png")),
            };
            Label label1 = SetTitle("Activities");
            // This is a header row. The title's StartAndExpand takes the width the icon leaves,
            // and Center lines the text up vertically with the icon.
            StackLayout stackLayout1 = new StackLayout
            {
                Children = {
                    activitiesIcon,
                    label1,
                },
                Orientation = StackOrientation.Horizontal
            };
            Label label2 = SetDescription("Looking for fun, creative family Easter activities? Here are some of the activities you can enjoy.");

            Image email = new Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Activities.email.png")),
            };
            Label label3 = SetTitle("Easter Bunny Email");
            StackLayout stackLayout2 = new StackLayout
            {
                Children = {
                    email,
                    label3,
                },
                Orientation = StackOrientation.Horizontal
            };

            // The displayed text and the Uri inside the handler are separate literals, so changing
            // a link means editing both.
            Label label4 = SetLink("https://hopwatch.example/easter-bunny-email/");
            var emailTap = new TapGestureRecognizer();  // the ability to click on the link is apparently not a native feature on Xamarin.Forms
            // The Uri is only built when the label is tapped, so a malformed address would throw
            // at tap time rather than while the page is constructed.
            emailTap.Tapped += (s, e) => { Launcher.OpenAsync(new Uri("https://hopwatch.example/easter-bunny-email/")); };
            // A Label reacts to taps only through a recognizer like this. Without it the underline
            // is purely visual.
            label4.GestureRecognizers.Add(emailTap);

            Label label5 = SetDescription("Get personalized email messages from the Easter Bunny during Easter! Fill out a simple form that is completely private. Your information is routed to the Easter Bunny who will send you email.");

            Image games = new Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Activities.games.png")),
            };
            Label label6 = SetTitle("Games");
            StackLayout stackLayout3 = new StackLayout
            {
                Children = {
                    games,
                    label6,
                },
                Orientation = StackOrientation.Horizontal
            };

            Label label7 = SetLink("https://springgames.example/games/");
            var gamesTap = new TapGestureRecognizer();  // the ability to click on the link is apparently not a native feature on Xamarin.Forms
            gamesTap.Tapped += (s, e) => { Launcher.OpenAsync(new Uri("https://springgames.example/games/")); };
            label7.GestureRecognizers.Add(gamesTap);

            Label label8 = SetDescription("Play our fun HopWatch.example games! Play on your computer, smartphone, or tablet.");

            Image bunny = new Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Activities.bunny.png")),
            };
            Label label9 = SetTitle("What is your Easter Bunny name?");
            StackLayout stackLayout4 = new StackLayout
            {
                Children = {
                    bunny,
                    label9,
                },
                Orientation = StackOrientation.Horizontal
            };

            Label label10 = SetLink("https://hopwatch.example/easter-bunny-name/");
            var nameTap = new TapGestureRecognizer();  // the ability to click on the link is apparently not a native feature on Xamarin.Forms
            nameTap.Tapped += (s, e) => { Launcher.OpenAsync(new Uri("https://hopwatch.example/easter-bunny-name/")); };
            label10.GestureRecognizers.Add(nameTap);

            Label label11 = SetDescription("Have you always wanted your very own Easter Bunny name? Find your Easter Bunny name in two short and easy steps.");

            Image faqs = new Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Activities.faqs.png")),
            };
            Label label12 = SetTitle("More FAQs");
            StackLayout stackLayout5 = new StackLayout
            {
                Children = {
                    faqs,
                    label12,
                },
                Orientation = StackOrientation.Horizontal
            };

            Label label13 = SetLink("https://hopwatch.example/faqs/");
            var faqsTap = new TapGestureRecognizer();  // the ability to click on the link is apparently not a native feature on Xamarin.Forms
            faqsTap.Tapped += (s, e) => { Launcher.OpenAsync(new Uri("https://hopwatch.example/faqs/")); };
            label13.GestureRecognizers.Add(faqsTap);

            Label label14 = SetDescription("Here are answers to some of the most frequently asked questions about the Easter Bunny.");

            // The order of this list is the on-screen order. Each section is its header row, then
            // its link, then its description. A label created above but left out of this list
            // would never appear.
            StackLayout mainStackLayout = new StackLayout
            {
                Children = {
                    stackLayout1,
                    label2,
                    stackLayout2,
                    label4,
                    label5,
                    stackLayout3,
                    label7,
                    label8,
                    stackLayout4,
                    label10,
                    label11,
                    stackLayout5,
                    label13,
                    label14,
                },
                Margin = new Thickness(10, 10, 10, 10),
                Orientation = StackOrientation.Vertical
            };

            // The ScrollView lets the four sections scroll when together they are taller than the
            // screen.
            Content = new ScrollView
            {
                Content = mainStackLayout
            };
        }

        /// <summary>
        /// Blue underlined text imitates a hyperlink, but this builds no tap behaviour. Each caller
        /// must add its own gesture recognizer.
        /// </summary>
        Label SetLink(string linkText)
        {
            return new Label
            {
                Text = linkText,
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.Blue,
                FontSize = 17,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
        }

        /// <summary>
        /// Titles use size 17 in bold. The zero margin leaves the spacing between icon and title to
        /// the horizontal StackLayout.
        /// </summary>
        Label SetTitle(string titleText)
        {
            return new Label
            {
                Text = titleText,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 17,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
        }

        /// <summary>
        /// The descriptions use size 15, smaller than the 17 of titles and links, which marks them
        /// as body text.
        /// </summary>
        Label SetDescription(string descriptionText)
        {
            return new Label
            {
                Text = descriptionText,
                TextColor = Color.Black,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
        }
        #endregion

    }
}
