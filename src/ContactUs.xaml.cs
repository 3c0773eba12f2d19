/*
 * Builds a contact page entirely in code, with no layout markup of its own. The constructor puts a
 * logo in the navigation bar, then fills a five-row grid: each row has an icon button in the
 * narrow left column and a "label + underlined link" pair in the wide right column. The icon
 * button and the link in the same row start the same action, either opening a web address through
 * the system launcher or opening an email composer. A banner ad is added under the grid only when
 * a stored boolean setting is false. `Content` is assigned last, after every child has been
 * assembled.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Xamarin.Essentials;
using FFImageLoading.Forms;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUs : ContentPage
    {
        /// <summary>
        /// The order of steps is fixed: title view, icon buttons, grid, link rows, grid placement,
        /// optional banner, then `Content`.
        /// </summary>
        public ContactUs()
        {
            // `FromStream` takes a factory, so the embedded resource stream is opened when the
            // image is loaded rather than here.
            var image = new Image
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.title_logo.png")),
                HeightRequest = 45
            };

            var stackLayout = new StackLayout();
            stackLayout.Children.Add(image);

            // The title view replaces the text title in the navigation bar. It only appears when
            // this page is hosted inside a `NavigationPage`.
            NavigationPage.SetTitleView(this, stackLayout);

            // The background and border are transparent so only the icon image shows. The same
            // button setup is repeated for each of the five channels below.
            var facebookButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.ContactUs.facebook.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            facebookButton.Clicked += facebookButton_Clicked;

            var googlePlayButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.ContactUs.google_play.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            googlePlayButton.Clicked += googlePlayButton_Clicked;

            var twitterButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.ContactUs.twitter.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            twitterButton.Clicked += twitterButton_Clicked;

            var youtubeButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.ContactUs.youtube.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            youtubeButton.Clicked += youtubeButton_Clicked;


            var emailButton = new Button
            {
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.ContactUs.email.png")),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            emailButton.Clicked += emailButton_Clicked;

            // There are five equal star rows, one per channel. The columns split width 1:4, so 250
            // units of width minus 8 of horizontal padding gives 48.4 for the icons and 193.6 for
            // the text. Adding a channel needs another `RowDefinition` to keep the rows equal.
            var innerGrid = new Grid
            {
                RowDefinitions =
                                {
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                                },
                Padding = new Thickness(4, 7, 4, 4),
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) }
                        },
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
            };

            // Each row pairs a plain label with a link label. The link gets its own tap recognizer
            // because a `Label` has no click event.
            var label1 = SetLabel("Like us on");
            var link1 = SetLink("Facebook");
            var tapGestureRecognizer1 = new TapGestureRecognizer();
            // This address is duplicated in `facebookButton_Clicked`, so the two must be changed
            // together.
            tapGestureRecognizer1.Tapped += (s, e) =>
            {
                Launcher.OpenAsync(new Uri("https://social.example/contact"));
            };
            link1.GestureRecognizers.Add(tapGestureRecognizer1);
            var stack1 = new StackLayout { Children = { label1, link1 }, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Orientation = StackOrientation.Horizontal };

            var label2 = SetLabel("Rate us on");
            var link2 = SetLink("Google Play");
            var tapGestureRecognizer2 = new TapGestureRecognizer();
            // This store address is duplicated in `googlePlayButton_Clicked`.
            tapGestureRecognizer2.Tapped += (s, e) =>
            {
                Launcher.OpenAsync(new Uri("https://store.example/apps/details?id=com.example.app"));
            };
            link2.GestureRecognizers.Add(tapGestureRecognizer2);
            var stack2 = new StackLayout { Children = { label2, link2 }, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Orientation = StackOrientation.Horizontal };

            var label3 = SetLabel("Follow us on");
            var link3 = SetLink("Twitter");
            var tapGestureRecognizer3 = new TapGestureRecognizer();
            // This address is duplicated in `twitterButton_Clicked`.
            tapGestureRecognizer3.Tapped += (s, e) =>
            {
                Launcher.OpenAsync(new Uri("https://microblog.example/contact"));
            };
            link3.GestureRecognizers.Add(tapGestureRecognizer3);
            var stack3 = new StackLayout { Children = { label3, link3 }, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Orientation = StackOrientation.Horizontal };

            var label4 = SetLabel("Watch us on");
            var link4 = SetLink("Youtube");
            var tapGestureRecognizer4 = new TapGestureRecognizer();
            // This address is duplicated in `youtubeButton_Clicked`.
            tapGestureRecognizer4.Tapped += (s, e) =>
            {
                Launcher.OpenAsync(new Uri("https://video.example/channel/contact"));
            };
            link4.GestureRecognizers.Add(tapGestureRecognizer4);
            var stack4 = new StackLayout { Children = { label4, link4 }, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Orientation = StackOrientation.Horizontal };

            var label5 = SetLabel("Email us at");
            var link5 = SetLink("support@contact.example");
            var tapGestureRecognizer5 = new TapGestureRecognizer();
            // The link builds the same single-recipient message as `emailButton_Clicked`: a fixed
            // subject, HTML body format and no body text. Unlike that handler, it has no try/catch
            // around the call.
            tapGestureRecognizer5.Tapped += (s, e) =>
            {
                List<string> toAddress = new List<string>();
                toAddress.Add("support@contact.example");

                Email.ComposeAsync(new EmailMessage
                {
                    Subject = "Contact Us",
                    BodyFormat = EmailBodyFormat.Html,
                    To = toAddress
                });
            };
            link5.GestureRecognizers.Add(tapGestureRecognizer5);
            // Only this row sets `Spacing` explicitly, to 5. The other rows use the default
            // spacing of `StackLayout`.
            var stack5 = new StackLayout { Children = { label5, link5 }, Spacing = 5, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Orientation = StackOrientation.Horizontal };

            // `Children.Add(view, left, top)` takes the column first, then the row. So
            // `(facebookButton, 0, 0)` is column 0, row 0, and `(stack5, 1, 4)` is column 1, row
            // 4.
            innerGrid.Children.Add(facebookButton, 0, 0);
            innerGrid.Children.Add(stack1, 1, 0);
            innerGrid.Children.Add(googlePlayButton, 0, 1);
            innerGrid.Children.Add(stack2, 1, 1);
            innerGrid.Children.Add(twitterButton, 0, 2);
            innerGrid.Children.Add(stack3, 1, 2);
            innerGrid.Children.Add(youtubeButton, 0, 3);
            innerGrid.Children.Add(stack4, 1, 3);
            innerGrid.Children.Add(emailButton, 0, 4);
            innerGrid.Children.Add(stack5, 1, 4);

            // The vertical stack holds the grid first. The banner, when added, sits below it.
            StackLayout mainBody = new StackLayout
            {
                Children = { innerGrid },
                Orientation = StackOrientation.Vertical
            };
            // The banner is added only when the stored flag reads false. When it reads true, the
            // page contains just the grid.
            if (!Utils.GetApplicationPropertyBoolValue("easterbunny_tracker_remove_ads"))
            {
                // `EndAndExpand` lets the banner take the leftover vertical space and sit at the
                // bottom, at a requested height of 100.
                var banner = new AdMobView
                {
                    AdUnitId = Utils.GetAdUnitID(),
                    HeightRequest = 100,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 0)
                };

                mainBody.Children.Add(banner);
            }


            this.Content = mainBody;
        }

        /// <summary>
        /// Builds a black 17-size label. The 10-unit top margin matches `SetLink`, so the two texts
        /// in a row line up vertically.
        /// </summary>
        private Label SetLabel(string labelText)
        {
            return new Label { Text = labelText, TextColor = Color.Black, FontSize = 17, Margin = new Thickness(0, 10, 0, 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
        }

        /// <summary>
        /// Uses the same font size, margin and layout options as `SetLabel`. Only the colour and
        /// the underline differ, so each pair reads as one line of text.
        /// </summary>
        private Label SetLink(string linkText)
        {
            return new Label { Text = linkText, TextDecorations = TextDecorations.Underline, TextColor = Color.Blue, FontSize = 17, Margin = new Thickness(0, 10, 0, 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
        }

        /// <summary>
        /// Opens the same address as the first row's link tap.
        /// </summary>
        void facebookButton_Clicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://social.example/contact"));
        }

        /// <summary>
        /// Opens the same address as the third row's link tap.
        /// </summary>
        void twitterButton_Clicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://microblog.example/contact"));
        }

        /// <summary>
        /// Opens the same address as the fourth row's link tap.
        /// </summary>
        void youtubeButton_Clicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://video.example/channel/contact"));
        }

        /// <summary>
        /// Opens the same store address as the second row's link tap.
        /// </summary>
        void googlePlayButton_Clicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://store.example/apps/details?id=com.example.app"));
        }

        /// <summary>
        /// Exceptions thrown while the message is built or the compose call starts are caught and
        /// dropped, leaving the tap with no visible effect. Because the returned task is not
        /// awaited, only exceptions thrown synchronously reach this catch.
        /// </summary>
        void emailButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> toAddress = new List<string>();
                toAddress.Add("support@contact.example");

                Email.ComposeAsync(new EmailMessage
                {
                    Subject = "Contact Us",
                    BodyFormat = EmailBodyFormat.Html,
                    To = toAddress
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restyles the label as an error (19-size, bold, hot pink) only when its text is
        /// non-blank. Null, empty or whitespace text leaves the style unchanged, so `Text` must be
        /// set before this call. A null label throws `NullReferenceException`.
        /// </summary>
        private void SetErrorLabel(Label errorLabel)
        {
            if (!String.IsNullOrWhiteSpace(errorLabel.Text))
            {
                errorLabel.FontSize = 19;
                errorLabel.FontAttributes = FontAttributes.Bold;
                errorLabel.TextColor = Color.HotPink;
            }
        }

        /// <summary>
        /// Returns a new `Entry` with default settings on every call.
        /// </summary>
        private Entry SetEntry()
        {
            var newEntry = new Entry
            {

            };

            return newEntry;
        }

        /// <summary>
        /// `TextChanges` auto-size makes the editor grow in height as the user types more lines,
        /// instead of scrolling inside a fixed height.
        /// </summary>
        private Editor SetEditor()
        {
            var newEditor = new Editor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
            };

            return newEditor;
        }
    }
}
