/*
 * Builds a page, entirely in code, that counts down the days, hours, minutes and seconds until
 * five hours after Utils.HolidayEveDateTime, measured against Utils.GetESTNow. The constructor
 * assembles a logo title view, four framed value labels with captions, and an explanatory label.
 * It fills the value labels once, then refills them on every tick of a one-second page timer. The
 * timer lambda captures the local labels and the local TimeSpan, so each tick writes into the same
 * controls. An ad view goes below the countdown unless an application property says ads are
 * removed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountDown : ContentPage
    {
        public CountDown ()
		{
            //  Title
            StackLayout _slTitle = new StackLayout();
            // FromStream takes a factory rather than an open stream, so the image source can
            // reopen the embedded resource itself.
            Image _logo = new Image { Source = ImageSource.FromStream(() => Utils.GetStream("TelveNia.Images.Home.title_logo.png")), HeightRequest = 45 };
            _slTitle.Children.Add(_logo);
            NavigationPage.SetTitleView(this, _slTitle);

            // The target minus the current time goes negative once the target has passed, which
            // the check further down turns into all zeros.
            TimeSpan _timeTillEaster = Utils.HolidayEveDateTime().AddHours(5) - Utils.GetESTNow();

            // Days
            Label _lDaysValue = new Label { TextColor = Color.Black, FontSize = 20 };
            // Days and Hours use CenterAndExpand while Minutes and Seconds use Center, so only the
            // first two frames can take extra horizontal space.
            Frame _fDays = new Frame { BackgroundColor = Color.AntiqueWhite, Content = _lDaysValue, CornerRadius = 15, HorizontalOptions = LayoutOptions.CenterAndExpand };
            Label _lDays = new Label() { Text = "Days", TextColor = Color.Black, FontSize = 14 };

            // Hours
            Label _lHoursValue = new Label() { TextColor = Color.Black, FontSize = 20 };
            Frame _fHours = new Frame { BackgroundColor = Color.AntiqueWhite, Content = _lHoursValue, CornerRadius = 15, HorizontalOptions = LayoutOptions.CenterAndExpand };
            Label _lHours = new Label() { Text = "Hours", TextColor = Color.Black, FontSize = 14 };

            // Minutes
            Label _lMinutesValue = new Label { TextColor = Color.Black, FontSize = 20 };
            Frame _fMinutes = new Frame { BackgroundColor = Color.AntiqueWhite, Content = _lMinutesValue, CornerRadius = 15, HorizontalOptions = LayoutOptions.Center };
            Label _lMinutes = new Label { Text = "Minutes", TextColor = Color.Black, FontSize = 14 };

            // Seconds
            Label _lSecondsValue = new Label { TextColor = Color.Black, FontSize = 20 };
            Frame _fSeconds = new Frame { BackgroundColor = Color.AntiqueWhite, Content = _lSecondsValue, CornerRadius = 15, HorizontalOptions = LayoutOptions.Center };
            Label _lSeconds = new Label { Text = "Seconds", TextColor = Color.Black, FontSize = 14 };

            //  Stacks
            StackLayout _sDays = new StackLayout { Children = { _fDays, _lDays }, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Center };
            StackLayout _sHours = new StackLayout { Children = { _fHours, _lHours }, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Center };
            StackLayout _sMinutes = new StackLayout { Children = { _fMinutes, _lMinutes }, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Center };
            StackLayout _sSeconds = new StackLayout { Children = { _fSeconds, _lSeconds }, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Center };

            //  Countdown
            StackLayout _slCountDown = new StackLayout { Children = { _sDays, _sHours, _sMinutes, _sSeconds }, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(0, 127, 0, 0) };

            // The year shown here comes from Utils.HolidayDateTime, not from the eve date the
            // countdown is measured against.
            Label _label = new Label {
                Text = string.Format("To shine a light on when the Easter Bunny begins his journey across the globe in {0}, keep up to date with our second-by-second Easter Bunny Tracker Countdown clock. ", Utils.HolidayDateTime().Year),
                FontSize = 19,
                Margin = new Thickness(10, 10, 0, 0)
            };

            // Filling the labels here means they show a value before the timer's first tick, one
            // second later.
            if (_timeTillEaster > new TimeSpan(0, 0, 0))
            {
                // One second is taken off before splitting, so 1 day 02:03:04.5 displays as 1, 2,
                // 3, 3. Because the remaining time was positive, the result is above minus one
                // second, so no component can be negative. For example, 0.5 s becomes -0.5 s and
                // shows as 0, 0, 0, 0.
                _timeTillEaster = _timeTillEaster.Subtract(new TimeSpan(0, 0, 1));
                _lDaysValue.Text = _timeTillEaster.Days.ToString();
                _lHoursValue.Text = _timeTillEaster.Hours.ToString();
                _lMinutesValue.Text = _timeTillEaster.Minutes.ToString();
                _lSecondsValue.Text = _timeTillEaster.Seconds.ToString();
            }
            else
            {
                _lDaysValue.Text = "0";
                _lHoursValue.Text = "0";
                _lMinutesValue.Text = "0";
                _lSecondsValue.Text = "0";
            }

            // The timer runs the callback on the UI thread, so the labels can be set directly.
            Utils.StartPageTimer(this, new TimeSpan(0, 0, 1), () =>
            {
                // Each tick recomputes from the clock instead of decrementing the previous value,
                // so a late tick cannot make the display drift.
                _timeTillEaster = Utils.HolidayEveDateTime().AddHours(5) - Utils.GetESTNow();

                if (_timeTillEaster > new TimeSpan(0, 0, 0))
                {
                    _timeTillEaster = _timeTillEaster.Subtract(new TimeSpan(0, 0, 1));
                    _lDaysValue.Text = _timeTillEaster.Days.ToString();
                    _lHoursValue.Text = _timeTillEaster.Hours.ToString();
                    _lMinutesValue.Text = _timeTillEaster.Minutes.ToString();
                    _lSecondsValue.Text = _timeTillEaster.Seconds.ToString();
                }
                else
                {
                    _lDaysValue.Text = "0";
                    _lHoursValue.Text = "0";
                    _lMinutesValue.Text = "0";
                    _lSecondsValue.Text = "0";
                }
                
                // The callback returns true on every tick and has no path that returns false.
                return true;
            });
            // full stack
            StackLayout _fullStack = new StackLayout();
			_fullStack.Orientation = StackOrientation.Vertical;
            _fullStack.Children.Add(_label);
            _fullStack.Children.Add(_slCountDown);
			

            // The ad is added only when this application property is false.
            if (!Utils.GetApplicationPropertyBoolValue("easterbunny_tracker_remove_ads"))
            {
                // EndAndExpand pushes the ad to the bottom of the vertical stack, below the
                // countdown.
                AdMobView adMobView = new AdMobView {
                    AdUnitId = Utils.GetAdUnitID(),
                    HeightRequest = 100,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                _fullStack.Children.Add(adMobView);
			}
            // The page content is assigned only after the ad decision, so the stack is complete
            // when the page first shows it.
            Content = _fullStack;
        }
    }
}
