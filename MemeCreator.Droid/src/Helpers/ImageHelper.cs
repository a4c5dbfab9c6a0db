/*
 * Turns a Xamarin.Forms ImageSource into an Android Bitmap. It picks the platform image handler
 * that matches the source's concrete type and awaits that handler's load. GetBitmap supplies the
 * global Forms.Context as the Android context.
 */
using Android.Content;
using Android.Graphics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MemeCreator.Droid.Helpers
{
    public static class ImageHelper
    {
        public static Task<Bitmap> GetBitmap(ImageSource image)
        {
            return GetImageFromImageSource(image, Forms.Context);
        }

        private static async Task<Bitmap> GetImageFromImageSource(ImageSource imageSource, Android.Content.Context context)
        {
            IImageSourceHandler imageSourceHandler = null;
            // File, stream and URI sources each get their own handler; any other subtype, or a
            // null source, leaves the handler null.
            if (imageSource is FileImageSource)
            {
                imageSourceHandler = new FileImageSourceHandler();
            }
            else if (imageSource is StreamImageSource)
            {
                imageSourceHandler = new StreamImagesourceHandler();
            }
            else if (imageSource is UriImageSource)
            {
                imageSourceHandler = new ImageLoaderSourceHandler();
            }
            if (imageSourceHandler != null)
            {
                var iconImage = await imageSourceHandler.LoadImageAsync(imageSource, context);
                return iconImage;
            }
            // Unsupported or null sources yield a null bitmap instead of throwing.
            return null;
        }
    }
}
