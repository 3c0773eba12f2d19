/*
 * Builds the app's home screen in code every time the page appears, and handles a one-time in-app
 * purchase that hides a banner ad. On appearing, the page connects to the billing service and
 * looks for the ad-removal product among past purchases. It stores "Y" or "N" in an application
 * property under the product id, saves the properties and disconnects. It then builds the logo,
 * the map with the bunny on top, four rows of buttons and, unless that property reads as set, an
 * AdMob banner. The No Ads and Restore buttons repeat the same purchase check with alerts, and a
 * successful buy calls OnAppearing again to rebuild the page without the ad. The other buttons
 * push new pages onto the navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.InAppBilling;
using Plugin.SimpleAudioPlayer;
using FFImageLoading.Forms;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Index : ContentPage
    {
        #region CTORS
        /// <summary>
        /// The constructor does nothing, so the page has no content until OnAppearing assigns
        /// Content.
        /// </summary>
        public Index()
        {
        }
        #endregion

        #region BUTTON EVENTS
        /// <summary>
        /// Looks at existing purchases before starting a purchase flow, so an owner gets an alert
        /// and the flag set to "Y" instead of a second purchase. As an async void handler, its
        /// errors never reach the caller; the catch block turns them into an alert.
        /// </summary>
        private async void NoAdsButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // If ConnectAsync returns false, no purchase query is made and only the "Can't
                // connect" alert is shown, but the finally block still saves and disconnects.
                var connected = await CrossInAppBilling.Current.ConnectAsync();
                if (connected)
                {
                    bool _purchased = false;
                    var _items = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);
                    foreach (var _item in _items)
                    {
                        // The product id is compared as an exact string and is the same literal
                        // used as the property key, so both must change together.
                        if (_item.ProductId == "easterbunny_tracker_remove_ads")
                        {
                            await DisplayAlert("Alert", "Remove In-app Advertisements has already been purchased. ", "OK");
                            Utils.SetApplicationProperty("easterbunny_tracker_remove_ads", "Y");
                            _purchased = true;
                            break;
                        }
                    }

                    if (!_purchased)
                    {
                        // The flag is cleared before the purchase is attempted, so a cancelled,
                        // failed or throwing purchase leaves "N" stored when the finally block
                        // saves.
                        Utils.SetApplicationProperty("easterbunny_tracker_remove_ads", "N");
                        var purchase = await CrossInAppBilling.Current.PurchaseAsync("easterbunny_tracker_remove_ads", ItemType.InAppPurchase);

                        // A null result is treated as "no purchase made" and only shows an alert,
                        // leaving the flag at "N".
                        if (purchase == null)
                        {
                            await DisplayAlert("Alert", "The purchase did not go through.  Please try again.", "OK");
                        }
                        else
                        {
                            //acknowledge the purchase
                            await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                            // The purchase is acknowledged before the flag is set, so an exception
                            // from AcknowledgePurchaseAsync skips both the flag and the rebuild
                            // and shows the error alert.
                            Utils.SetApplicationProperty("easterbunny_tracker_remove_ads", "Y");
                            // Calls the async void OnAppearing directly without awaiting it. That
                            // repeats the purchase check and replaces Content, and the ad view is
                            // left out once the flag reads "Y".
                            this.OnAppearing();
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Can't connect to billing.", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", ex.Message + "  Please try again.", "OK");
            }
            finally
            {
                // Runs on every path, so any flag written above is persisted to storage before
                // billing is disconnected.
                await Application.Current.SavePropertiesAsync();
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        /// <summary>
        /// Only queries existing purchases and never buys. Finding no match writes "N", so a
        /// restore can also switch ads back on for this device.
        /// </summary>
        private async void RestoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var connected = await CrossInAppBilling.Current.ConnectAsync();
                if (connected)
                {
                    bool _purchased = false;
                    var _items = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);
                    foreach (var _item in _items)
                    {
                        if (_item.ProductId == "easterbunny_tracker_remove_ads")
                        {
                            await DisplayAlert("Alert", "Remove In-app Advertisements has been restored.", "OK");
                            Utils.SetApplicationProperty("easterbunny_tracker_remove_ads", "Y");
                            _purchased = true;
                            break;
                        }
                    }

                    if (!_purchased)
                    {
                        await DisplayAlert("Alert", "No purchases to restore.", "OK");
                        Utils.SetApplicationProperty("easterbunny_tracker_remove_ads", "N");
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Can't connect to billing.", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", ex.Message + "  Please try again.", "OK");
            }
            finally
            {
                await Application.Current.SavePropertiesAsync();
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        /// <summary>
        /// AboutUs, Activities, Blog, ContactUs, CountDown and FAQ each push a newly created page
        /// on every click; returning to this page runs OnAppearing again.
        /// </summary>
        private async void AboutUsButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AboutUs());
        }

        private async void ActivitiesButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Activities());
        }

        private async void BlogButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Blog());
        }

        private async void ContactUsButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ContactUs());
        }

        private async void CountDownButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CountDown());
        }

        private async void FAQButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FAQs());
        }

        /// <summary>
        /// Shows a loading label while the Tracker page is created and pushed, then restores the
        /// label. The cast relies on this handler being attached only to a Button, as it is below.
        /// </summary>
        private async void TrackerButton_Clicked(object sender, EventArgs e)
        {
            (sender as Button).Text = "Loading....";
            await Navigation.PushAsync(new Tracker());
            (sender as Button).Text = "Tracker";
        }
        #endregion

        #region OVERRIDES
        /// <summary>
        /// Runs whenever the page becomes visible, including on return from a pushed page and when
        /// called from the purchase handler. Each run refreshes the ad flag from billing and
        /// rebuilds the whole layout from scratch.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                var connected = await CrossInAppBilling.Current.ConnectAsync();
                // When billing can't be reached, an alert appears on every appearance and the
                // previously stored flag is kept, because nothing is written.
                if (connected)
                {
                    bool _purchased = false;
                    var _items = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);
                    foreach (var _item in _items)
                    {
                        if (_item.ProductId == "easterbunny_tracker_remove_ads")
                        {
                            Utils.SetApplicationProperty("easterbunny_tracker_remove_ads", "Y");
                            _purchased = true;
                            break;
                        }
                    }

                    if (!_purchased)
                    {
                        Utils.SetApplicationProperty("easterbunny_tracker_remove_ads", "N");
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Can't connect to billing.", "OK");
                }
            }
            catch (Exception ex)
            {
                // The exception string is discarded, so a billing error is silent here, the stored
                // flag stays as it was, and the layout below is still built.
                ex.ToString();
            }
            finally
            {
                // The finally block completes before the layout code runs, so the ad check further
                // down reads the flag just written or the one kept from before.
                await Application.Current.SavePropertiesAsync();
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            // Any audio playing is stopped whenever the home page appears. The music property is
            // set to "Y" only when no value exists yet, so a value already stored is kept.
            var player = CrossSimpleAudioPlayer.Current;
            player.Stop();
            if (!Application.Current.Properties.ContainsKey(Utils.MUSIC_PLAYING))
                Utils.SetApplicationProperty(Utils.MUSIC_PLAYING, "Y");

            // Hides the navigation bar on this page only; pages pushed from here keep their own
            // setting.
            NavigationPage.SetHasNavigationBar(this, false);
            // Images are read from embedded resources by name through Utils.GetStream. The lambda
            // runs each time the image source needs the stream, so a wrong resource name shows up
            // only when the image loads.
            Image bunny_logo = new Image
            {
                Source = ImageSource.FromStream(() => { return Utils.GetStream("TelveNia.Images.Home.title_logo.png"); }),
                Margin = new Thickness(0, 0, 0, 0)
            };
            
            // The bunny uses FFImageLoading's CachedImage and is centred and aspect-filled, so it
            // is cropped rather than stretched when its aspect ratio differs from the layout's.
            CachedImage bunny = new CachedImage
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.bunny.png")),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // The map fills and expands in both directions and is also aspect-filled to cover its
            // whole area.
            CachedImage map = new CachedImage
            {
                Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.map_dc.png")), 
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // A fixed height request of 100 with 27 units of bottom padding sets the vertical
            // space the map and bunny share.
            RelativeLayout _mapAndBunnies = new RelativeLayout
            {
                Padding = new Thickness(0,0,0,27),
                HeightRequest = 100
            };
            
            // Both children get x and y of 0 and the parent's full width and height, so they
            // overlap exactly. The bunny, added second, is drawn over the map.
            _mapAndBunnies.Children.Add(map, Constraint.Constant(0), 
                Constraint.Constant(0), 
                Constraint.RelativeToParent((parent) => { return parent.Width; }), 
                Constraint.RelativeToParent((parent) => { return parent.Height; }));
            _mapAndBunnies.Children.Add(bunny, Constraint.Constant(0), 
                Constraint.Constant(0), 
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; }));
            

            // Every button uses the same size, padding, corner radius and left-aligned
            // icon-plus-text style and differs only in text, colours and icon. No Ads and Restore
            // Purchases share one icon resource.
            Button _noAdsButton = new Button
            {
                Text = "No Ads",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.DodgerBlue,
                TextColor = Color.White,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.no_ads.png")) 
            };
            // Handlers are attached to new Button objects on every appearance, so earlier buttons
            // and their subscriptions go away with the old Content.
            _noAdsButton.Clicked += NoAdsButton_Clicked;

            Button _trackerButton = new Button
            {
                Text = "Tracker",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.PaleVioletRed,
                TextColor = Color.Black,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.tracker.png"))
            };
            _trackerButton.Clicked += TrackerButton_Clicked;

            Button _faqButton = new Button
            {
                Text = "FAQ",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.PaleTurquoise,
                TextColor = Color.Black,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.faqs.png"))
            };
            _faqButton.Clicked += FAQButton_Clicked;

            Button _countdownButton = new Button
            {
                Text = "Countdown",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.LightGreen,
                TextColor = Color.Black,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.countdown.png"))
            };
            _countdownButton.Clicked += CountDownButton_Clicked;

            Button _contactusButton = new Button
            {
                Text = "Contact US",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.LightSalmon,
                TextColor = Color.Black,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.contact_us.png"))
            };
            _contactusButton.Clicked += ContactUsButton_Clicked;

            Button _blogButton = new Button
            {
                Text = "Blog",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                CornerRadius = 10,
                Padding = new Thickness(1, 4, 5, 4),
                BackgroundColor = Color.PaleGoldenrod,
                TextColor = Color.Black,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.blog.png"))
            };
            _blogButton.Clicked += BlogButton_Clicked;

            Button _aboutusButton = new Button
            {
                Text = "About US",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.DeepSkyBlue,
                TextColor = Color.Black,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.about_us.png"))
            };
            _aboutusButton.Clicked += AboutUsButton_Clicked;

            Button _activitiesButton = new Button
            {
                Text = "Activities",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.LightPink,
                TextColor = Color.Black,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.activities.png"))
            };
            _activitiesButton.Clicked += ActivitiesButton_Clicked;

            Button _restoreButton = new Button
            {
                Text = "Restore Purchases",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 15,
                Padding = new Thickness(1, 4, 5, 4),
                CornerRadius = 10,
                BackgroundColor = Color.MediumPurple,
                TextColor = Color.White,
                ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.no_ads.png"))
            };
            _restoreButton.Clicked += RestoreButton_Clicked;

            // The buttons sit in four centred horizontal rows of three, three, two and one.
            StackLayout _firstButtonRow = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { _trackerButton, _countdownButton, _noAdsButton }
            };

            StackLayout _secondButtonRow = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { _activitiesButton, _blogButton, _faqButton }
            };

            StackLayout _aboutAndContactRow = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { _aboutusButton, _contactusButton }
            };

            StackLayout _restoreRow = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { _restoreButton }
            };

            // Logo, map, the four button rows and then, when ads are shown, the banner are stacked
            // top to bottom in this order.
            StackLayout _holder = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(5, 10, 5, 0),
                Children = {
                    bunny_logo,
                    _mapAndBunnies,
                    _firstButtonRow,
                    _secondButtonRow,
                    _aboutAndContactRow,
                    _restoreRow
                }
            };

            // show the ad only if ad removal has not been purchased
            if(!Utils.GetApplicationPropertyBoolValue("easterbunny_tracker_remove_ads"))
            { 
                // Added only when Utils reports the ad-removal property as not set. The ad unit id
                // comes from Utils.GetAdUnitID, and the banner is appended as the last child at
                // the bottom of the stack.
                var _ad = new AdMobView()
                {
                    AdUnitId = Utils.GetAdUnitID(),
                    HeightRequest = 100,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 0)
                };

                _holder.Children.Add(_ad);
            }
            // Assigning Content replaces the whole previous tree, so a rebuild after a purchase
            // drops the old ad view along with the old buttons.
            Content = _holder;
        }
        #endregion
    }
}
