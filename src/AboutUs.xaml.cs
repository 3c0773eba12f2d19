/*
 * Builds an information page in code rather than from XAML. The constructor first puts a logo
 * image in the navigation bar's title view, then stacks four paragraph labels vertically as the
 * page content. SetLabel gives every paragraph the same font size and margins, so the four look
 * alike.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUs : ContentPage
    {
        #region CTOR

        /// <summary>
        /// Constructor.
        /// </summary>
        public AboutUs()
        {
            {
                // The inner braces keep these title-view locals out of scope for the rest of the
                // constructor.
                var stackLayout = new StackLayout();
                // FromStream takes a factory, so the stream is opened when the image loads, not
                // when this object is built.
                var logo = new Image()
                {
                    Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.title_logo.png")),
                    HeightRequest = 45,
                };
                stackLayout.Children.Add(logo);
                // This replaces the text title in the bar, and it only shows when the page is
                // displayed inside a NavigationPage.
                NavigationPage.SetTitleView(this, stackLayout);
            }

            var label1 = SetLabel("Hop Watch, founded in 2009, is the official Easter Bunny Tracker.");
            var label2 = SetLabel("Our Bunny Tracker technology allows us to track and document the movements of the fast-moving Easter Bunny. With the help of our observers out in the field, our engineers in-house, and a complicated set of algorithms, we are able to plot the Easter Bunny’s location in real-time each and every year.");
            var label3 = SetLabel("While we can’t give away our secrets when it comes to our Easter Bunny tracking technology, we can assure you we have created a world-class Easter Bunny Tracker. We’ve worked hard so that we can provide the most accurate and up-to-date information to kids of all ages.");
            var label4 = SetLabel("We welcome new ideas and suggestions for improvements.");

            Content = new StackLayout
            {
                Children = {
                    label1,
                    label2,
                    label3,
                    label4
                },
                Orientation = StackOrientation.Vertical,
            };
        }

        /// <summary>
        /// This builds a new Label on each call and assigns no field. Its margin is 10 on the left,
        /// top and right and 0 at the bottom, so consecutive paragraphs are 10 units apart.
        /// </summary>
        Label SetLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 19,
                Margin = new Thickness(10, 10, 10, 0)
            };
        }
        #endregion

    }
}
