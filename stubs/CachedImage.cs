// Stand-in for Xamarin.FFImageLoading.Forms' CachedImage, which no registry here serves:
// Xamarin.Forms' own Image does the work of showing the picture.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}
