/*
 * Builds the tracker page in code: a title logo, a map web view near the holiday or a static image
 * otherwise, an overlaid status box, a music toggle and an optional banner ad. MoveBunny walks the
 * ordered pin list from App.Database. It finds the pin whose time window holds the current Eastern
 * time and writes the location, last stop and counts into labels held on App. Two page timers then
 * keep those labels moving. Every second the delivered count creeps up, and every 19 seconds
 * MoveBunny runs again and the food count rises by one. The music preference is read when the page
 * is built and written back by the toggle handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.SimpleAudioPlayer;

using TelveNia.Models;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class Tracker : ContentPage
    {
        public Tracker()
        {
            // stack layout for navigation bar
            StackLayout stackLayout = new StackLayout();

            // logo
            Image navBarImage = new Image();
            // FromStream takes a factory, so the image can reopen the embedded resource each time
            // it loads instead of holding one stream.
            navBarImage.Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.title_logo.png"));
            navBarImage.HeightRequest = 45;
            stackLayout.Children.Add(navBarImage);
            // The stack layout becomes the navigation bar's title view, so the logo shows in place
            // of a text title when the page sits in a NavigationPage.
            NavigationPage.SetTitleView(this, stackLayout);

            // theme song
            Stream _musicStream = Utils.GetStream("TelveNia.Audio.telvenia-theme-song.wav");
            // The embedded wav is loaded into the player each time the page is built; whether it
            // then plays depends on the stored preference.
            ISimpleAudioPlayer _audio = CrossSimpleAudioPlayer.Current;
            _audio.Load(_musicStream);
            Button toggleSongButton = new Button();
            // A missing or unset preference reads as false, so the music starts stopped with the
            // red icon. From then on the button icon follows the player state, which
            // MusicButton_Clicked keeps in step.
            if (Utils.GetApplicationPropertyBoolValue(Utils.MUSIC_PLAYING))
            {
                _audio.Play();
                toggleSongButton.ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.unmute_dullish_green.png"));
            }
            else
            {
                _audio.Stop();
                toggleSongButton.ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.mute_dullish_red.png"));
            }

            // url for map
            string telveNiaUrl = "https://bunnymap.example/easterbunny";

            // need grid so the status box, button and ads can sit on top of the map/image
            Grid mainGrid = new Grid()
            {
                Margin = 0,
                Padding = 0
            };

            // may be a holiday, let's check
            if (Utils.HolidayDateTime().AddDays(-14) <= Utils.GetESTNow() && Utils.GetESTNow() <= Utils.HolidayDateTime().AddDays(5))
            {
                // used when Easter is around the time of the app
                WebView easterBunnyMap = new WebView();
                // The map appears from 14 days before the holiday through 5 days after it, both
                // sides in Eastern time. For example, with the holiday on a Sunday it appears two
                // Sundays earlier.
                easterBunnyMap.Source = telveNiaUrl;
                easterBunnyMap.Margin = 0;
                mainGrid.Children.Add(easterBunnyMap);
            }
            // for time periods when there isn't a real Easter yet
            else
            {
                // Outside that window a static image fills the grid instead.
                Image bunnyImage = new Image();
                bunnyImage.Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.easter_island_static.png"));
                mainGrid.Children.Add(bunnyImage);
            }
            // Every later overlay goes into this grid's single cell, where children stack in the
            // order they are added: map or image first, then status box, button and ad on top.
            Content = mainGrid;

            // status box and mute/unmute button
            Grid innerGrid = new Grid
            {
                Padding = new Thickness(7, 4, 0, 2),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.White,
                Opacity = 0.9,
                WidthRequest = 270,
                HeightRequest = 175
            };
            // The status box sits bottom-left at a fixed 270 by 175, and 0.9 opacity lets the map
            // show through it.
            mainGrid.Children.Add(innerGrid);
            toggleSongButton.HorizontalOptions = LayoutOptions.End;
            toggleSongButton.VerticalOptions = LayoutOptions.End;
            toggleSongButton.Opacity = 0.9;
            toggleSongButton.Padding = new Thickness(0, 0, 0, 0);
            toggleSongButton.Margin = new Thickness(7, 7, 7, 7);
            toggleSongButton.BackgroundColor = Color.White;
            toggleSongButton.HeightRequest = 27;
            toggleSongButton.WidthRequest = 27;
            // The handler changes the image on whichever button raised the event, so it needs no
            // field for this button.
            toggleSongButton.Clicked += MusicButton_Clicked;
            mainGrid.Children.Add(toggleSongButton);

            // inner grid
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.5, GridUnitType.Star) });
            // Star widths of 0.5, 2.5 and 5 split the box's 263 usable width (270 less 7 left
            // padding) into about 16, 82 and 164 for icon, caption and value.
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) });
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            // Four auto-height rows, one per icon, caption and value triple added below.
            innerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            innerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            innerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            innerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            // status images
            Image statusImage = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.status.png")) };
            Image deliverableImage = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.deliverable.png")) };
            Image foodImage = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.food.png")) };
            Image lastStopImage = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.last_stop.png")) };

            // ads
            if (!Utils.GetApplicationPropertyBoolValue("easterbunny_tracker_remove_ads"))
            {
                // The ad is left out when the stored remove-ads property reads as yes. Otherwise
                // it is aligned to the top of the grid, over the map.
                AdMobView bottomBannerAd = new AdMobView()
                {
                    AdUnitId = Utils.GetAdUnitID(),
                    HeightRequest = 100,
                    Margin = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Center
                };
                mainGrid.Children.Add(bottomBannerAd);
            }

            // rows
            innerGrid.Children.Add(statusImage, 0, 0);
            // The captions and values are App's labels, not new ones, so MoveBunny and both timers
            // update these same instances.
            innerGrid.Children.Add(App.StatusLabel, 1, 0);
            innerGrid.Children.Add(App.StatusValueLabel, 2, 0);
            innerGrid.Children.Add(deliverableImage, 0, 1);
            innerGrid.Children.Add(App.ActionLabel, 1, 1);
            innerGrid.Children.Add(App.ActionValueLabel, 2, 1);
            innerGrid.Children.Add(foodImage, 0, 2);
            innerGrid.Children.Add(App.FoodEatenLabel, 1, 2);
            innerGrid.Children.Add(App.FoodEatenValueLabel, 2, 2);
            innerGrid.Children.Add(lastStopImage, 0, 3);
            innerGrid.Children.Add(App.LocationLabel, 1, 3);
            innerGrid.Children.Add(App.LocationValueLabel, 2, 3);

            // get all of the bunny push pins
            List<BunnyPin> _bunnyPinList = App.Database.GetBunnyPinAsync().Result;

            // we need to determine where the bunny is
            MoveBunny(_bunnyPinList, Utils.HolidayEveDateTime(), Utils.HolidayDateTime(), Utils.GetESTNow(), true);

            // random integer for eggs being laid
            Random _rand = new Random();

            // start timer for today's eggs
            Utils.StartPageTimer(this, TimeSpan.FromSeconds(1), () =>
            {
                // are we hopping around?
                if (App.StatusValueLabel.Text != Utils.HOME_RESTING && App.LocationValueLabel.Text != Utils.LAST_STOP)
                {
                    // bigger jumps once the count gets going
                    if (Int64.Parse(App.ActionValueLabel.Text, NumberStyles.AllowThousands) > 1800)
                    {
                        // Counts are shown with n0 group separators, so each tick parses them back
                        // with AllowThousands before adding. Above 1800 the step is 0 to 126
                        // because Random.Next excludes its upper bound.
                        App.ActionValueLabel.Text = string.Format("{0:n0}", Int64.Parse(App.ActionValueLabel.Text, NumberStyles.AllowThousands) + _rand.Next(0, 127));
                    }
                    else
                    {
                        // At or below 1800 the step is 0 to 2, so 1,799 becomes 1,799, 1,800 or
                        // 1,801.
                        App.ActionValueLabel.Text = string.Format("{0:n0}", Int64.Parse(App.ActionValueLabel.Text, NumberStyles.AllowThousands) + _rand.Next(0, 3));
                    }
                }
                else if (App.LocationValueLabel.Text == Utils.LAST_STOP)
                {
                    // all baskets delivered
                    App.ActionValueLabel.Text = string.Format("{0:n0}", 3146949802);
                }
                // Returning true keeps the timer going while the page is shown. While resting at
                // home nothing changes, and once the last stop shows, the count is set to a fixed
                // total on every tick.
                return true;
            });

            // move the bunny every change
            Utils.StartPageTimer(this, TimeSpan.FromSeconds(19), () =>
            {
                // we need to determine where the bunny is
                MoveBunny(_bunnyPinList, Utils.HolidayEveDateTime(), Utils.HolidayDateTime(), Utils.GetESTNow(), false);

                // MoveBunny runs with firstLoad false, so it leaves the labels alone while the
                // bunny stays at the same stop. The counts keep what the timers added. The food
                // count rises by one per tick unless the status value equals HOME_RESTING or
                // LAST_STOP.
                if (App.StatusValueLabel.Text != Utils.HOME_RESTING && App.StatusValueLabel.Text != Utils.LAST_STOP)
                {
                    // carrots are key
                    App.FoodEatenValueLabel.Text = string.Format("{0:n0}", Int64.Parse(App.FoodEatenValueLabel.Text, NumberStyles.AllowThousands) + 1);
                }

                // Returning true keeps this timer going; StartPageTimer still stops it once the
                // page has disappeared.
                return true;
            });
        }

        /// <summary>
        /// Builds each pin's arrival time from its Time text on the eve date when Day is "Eve",
        /// otherwise on the Sunday date. Pin i-1 is current while now falls between its time and
        /// pin i's time, so list order sets the route. It stops at the first match. Example: with A
        /// at Eve 18:00 and B at Eve 19:00, at Eve 18:30 index 1 finds A current with HOME_LOCATION
        /// as last stop.
        /// </summary>
        private void MoveBunny(List<BunnyPin> bunnyPinList, DateTime easterEve, DateTime easterSunday, DateTime rightNow, bool firstLoad)
        {
            BunnyPin _bunnyPinCurrentLocation = null;
            int _currentBunnyPin = 0;
            string _lastStop = "";
            // A fresh Random per call supplies the small offsets added to the pin's stored counts.
            Random _rand = new Random();

            // An empty list runs no iteration, so every label keeps its current text.
            foreach (BunnyPin bunnyPin in bunnyPinList)
            {
                // what time does the bunny get to the next location?
                DateTime _bunnyGotToNextLocation = ("Eve" == bunnyPin.Day) ? DateTime.Parse(easterEve.ToShortDateString() + " " + bunnyPin.Time) : DateTime.Parse(easterSunday.ToShortDateString() + " " + bunnyPin.Time);

                // still at home before the first stop?
                if (0 == _currentBunnyPin)
                {
                    // Index 0 only has a next time. Before it the bunny is home, and these home
                    // labels are written, but no pin is chosen, so the loop goes on to later
                    // windows.
                    if (rightNow < _bunnyGotToNextLocation)
                    {
                        App.StatusLabel.Text = "Status";
                        App.StatusValueLabel.Text = Utils.HOME_RESTING;
                        App.ActionLabel.Text = "Baskets Prepared";
                        App.LocationLabel.Text = "Current Location";

                        // Days left to the holiday drive both counts. With 10 days left, 355 times
                        // 8627397 gives 3,062,725,935 baskets and 355 times 27 gives 9,585 food.
                        double _days = Utils.HolidayDateTime().Subtract(rightNow).TotalDays;
                        // More than a year out is capped at 364, so the counts never go below one
                        // day's worth.
                        _days = (_days > 365) ? 364 : _days;
                        App.ActionValueLabel.Text = string.Format("{0:n0}", Math.Round((365 - _days) * 8627397.0));
                        App.FoodEatenValueLabel.Text = string.Format("{0:n0}", Math.Round((365 - _days) * 27));

                        App.LocationValueLabel.Text = Utils.HOME_LOCATION;
                    }
                }
                // got to the top yet?
                else
                {
                    DateTime _bunnyGotToCurrentLocation;

                    // at the very end, the bunny stays at the last stop for a while
                    if (_currentBunnyPin == bunnyPinList.Count - 1 && rightNow > _bunnyGotToNextLocation)
                    {
                        // Past the final pin's time, the bunny stays at that pin until 10 days
                        // after the holiday date, which starts at midnight.
                        _bunnyGotToCurrentLocation = _bunnyGotToNextLocation;
                        _bunnyGotToNextLocation = Utils.HolidayDateTime().AddDays(10);
                        if (rightNow >= _bunnyGotToCurrentLocation && rightNow < _bunnyGotToNextLocation)
                        {
                            _bunnyPinCurrentLocation = bunnyPinList[_currentBunnyPin];
                            // The last stop is then the second-to-last pin. This branch needs at
                            // least two pins, since a single pin is handled as index 0.
                            _lastStop = bunnyPinList[_currentBunnyPin - 1].Location;
                        }
                    }
                    // nope, standard travel
                    else
                    {
                        // Standard travel uses the window from the previous pin's time up to this
                        // pin's time.
                        BunnyPin _previousBunnyPin = bunnyPinList[_currentBunnyPin - 1];
                        _bunnyGotToCurrentLocation = ("Eve" == _previousBunnyPin.Day) ? DateTime.Parse(easterEve.ToShortDateString() + " " + _previousBunnyPin.Time) : DateTime.Parse(easterSunday.ToShortDateString() + " " + _previousBunnyPin.Time);
                        if (rightNow >= _bunnyGotToCurrentLocation && rightNow < _bunnyGotToNextLocation)
                        {
                            _bunnyPinCurrentLocation = _previousBunnyPin;
                            // At index 1 no earlier pin exists, so the last stop is home.
                            _lastStop = (_currentBunnyPin >= 2) ? bunnyPinList[_currentBunnyPin - 2].Location : Utils.HOME_LOCATION;
                        }
                    }
                }

                // we found our man, er, rabbit
                if (null != _bunnyPinCurrentLocation)
                {
                    // no need to update if we're still in the same spot
                    if (false == firstLoad && _lastStop == App.LocationValueLabel.Text &&
                        (Utils.HOME_LOCATION != _lastStop || Utils.HOME_RESTING != App.StatusValueLabel.Text))
                    {
                        // On timer calls a match whose last stop already shows is left untouched,
                        // keeping the timer increments. The home state also shows HOME_LOCATION,
                        // so the clause on HOME_RESTING lets the first stop after home still be
                        // written.
                        break;
                    }
                    // Captions switch from the home wording to travel wording alongside the
                    // values.
                    App.StatusLabel.Text = "Current Location";
                    App.StatusValueLabel.Text = _bunnyPinCurrentLocation.Location;
                    App.ActionLabel.Text = "Baskets Delivered";
                    App.LocationLabel.Text = "Last Stop";
                    App.LocationValueLabel.Text = _lastStop;
                    // A pin with zero baskets shows exactly 0. Otherwise 3 to 18 is added to its
                    // low value, and food gets 0 to 3 added below.
                    if (0 == _bunnyPinCurrentLocation.BasketsDeliveredLow)
                    {
                        App.ActionValueLabel.Text = "0";
                    }
                    else
                    {
                        // just fudges things a tad
                        App.ActionValueLabel.Text = string.Format("{0:n0}", _bunnyPinCurrentLocation.BasketsDeliveredLow + _rand.Next(3, 19));
                    }
                    // fudge-ism again
                    App.FoodEatenValueLabel.Text = string.Format("{0:n0}", _bunnyPinCurrentLocation.CarrotsEatenLow + _rand.Next(0, 4));
                    
                    // we're done
                    break;
                }
                else
                {
                    // No window matched yet; move to the next pin and test its window.
                    ++_currentBunnyPin;
                }
            }
        }

        /// <summary>
        /// Chooses by the player's IsPlaying rather than the stored setting. It then stores "Y" or
        /// "N" under MUSIC_PLAYING, which the constructor reads on the next build, and swaps the
        /// clicked button's icon.
        /// </summary>
        private void MusicButton_Clicked(object sender, EventArgs e)
        {
            ISimpleAudioPlayer _audio = CrossSimpleAudioPlayer.Current;

            if (_audio.IsPlaying)
            {
                // stop the music
                _audio.Stop();

                // set to not playing
                Utils.SetApplicationProperty(Utils.MUSIC_PLAYING, "N");
                ((Button)sender).ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.mute_dullish_red.png"));
            }
            else
            {
                // start the music up
                _audio.Play();

                // save away the setting
                Utils.SetApplicationProperty(Utils.MUSIC_PLAYING, "Y");
                ((Button)sender).ImageSource = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Tracker.unmute_dullish_green.png"));
            }
        }
    }
}
