/*
 * Builds the menu page for the master-detail shell from a fixed list of entries. Each entry pairs
 * a title with the page type to open. The list is exposed through ListView so the host can handle
 * selection and clear it. A logo button above the list pushes Index onto this page's navigation
 * stack.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelveNia{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationMainMaster : ContentPage
    {
        ListView listView;

        /// <summary>
        /// Read-only access for NavigationMain, which subscribes to ItemSelected and resets
        /// SelectedItem after each pick.
        /// </summary>
        public ListView ListView { get { return listView; } }

        public NavigationMainMaster()
        {
            // The order entries are added here is the order they appear in the menu.
            var masterPageItems = new List<NavigationMasterItem>();
            masterPageItems.Add(new NavigationMasterItem
            {
                Title = "Easter Bunny Tracker",
                Target = typeof(Tracker)
            });

            masterPageItems.Add(new NavigationMasterItem
            {
                Title = "FAQs",
                Target = typeof(FAQs)
            });

            masterPageItems.Add(new NavigationMasterItem
            {
                Title = "Easter Countdown",
                Target = typeof(CountDown)
            });

            masterPageItems.Add(new NavigationMasterItem
            {
                Title = "Blog",
                Target = typeof(Blog)
            });

            masterPageItems.Add(new NavigationMasterItem
            {
                Title = "About Us",
                Target = typeof(AboutUs)
            });

            masterPageItems.Add(new NavigationMasterItem
            {
                Title = "Contact Us",
                Target = typeof(ContactUs)
            });

            // The template lambda runs once per row, so each row gets its own grid, image and
            // label bound to that row's item.
            listView = new ListView
            {
                Margin= new Thickness(0,10,0,0),
                ItemsSource = masterPageItems,
                ItemTemplate = new DataTemplate(() =>
                {
                    var grid = new Grid { Padding = new Thickness(5, 10) };
                    // The fixed 30-unit first column holds the icon, and the star column gives the
                    // title all remaining width.
                    grid.ColumnDefinitions.Add(
                        new ColumnDefinition { Width = new GridLength(30) });
                    grid.ColumnDefinitions.Add(
                        new ColumnDefinition { Width = GridLength.Star });

                    var image = new Image();
                    image.SetBinding(Image.SourceProperty, "Icon");

                    var label = new Label { VerticalOptions = LayoutOptions.FillAndExpand };
                    label.SetBinding(Label.TextProperty, "Title");

                    grid.Children.Add(image);
                    // The image has no explicit position, so it lands in column 0, row 0; the
                    // label goes to column 1, row 0.
                    grid.Children.Add(label, 1, 0);

                    return new ViewCell { View = grid };
                }),
                SeparatorVisibility = SeparatorVisibility.None
            };

            Title = "Easter Bunny Tracker";

            ImageButton logoButton = new ImageButton();
            logoButton.Clicked += LogoButton_Clicked;
            logoButton.BackgroundColor = Xamarin.Forms.Color.White;

            Content = new StackLayout
            {
                Children = { logoButton, listView }
            };
        }

        async void LogoButton_Clicked(object sender, EventArgs e)
        {
            // Pushes a new Index instance on each click, so repeated clicks stack several copies.
            await Navigation.PushAsync(new Index());
        }
	}
}
