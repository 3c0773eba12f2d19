/*
 * Declares a view with no drawing of its own. It only carries an AdUnitId string, which defaults
 * to empty and can be set from code, XAML or bindings.
 */
using Xamarin.Forms;

namespace TelveNia
{
    public class AdMobView : View
    {
        public AdMobView()
        {
        }
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create("AdUnitId", typeof(string), typeof(AdMobView), string.Empty);
        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }
    }
}
