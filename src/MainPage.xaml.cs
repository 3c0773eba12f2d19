/*
 * Code-behind for the Main page, a Xamarin.Forms ContentPage whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelveNia
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Main : ContentPage
  {
    public Main()
    {
    }
  }
}
