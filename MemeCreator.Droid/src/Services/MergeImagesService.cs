/*
 * Draws overlay images onto a background and returns the result as JPEG bytes at quality 100.
 * Merge copies the background into a new bitmap of the same size and config. It then takes each
 * MergeImageInfo in array order, decodes its image, scales and rotates it in DrawOverlay and
 * paints it, so later overlays cover earlier ones. Each source bitmap is recycled as soon as it
 * has been drawn, and the result is recycled after it is encoded.
 */
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Android.Graphics;
using MemeCreator.Models;
using MemeCreator.Droid.Helpers;

namespace MemeCreator.Droid.Services
{
    class MergeImagesService : IMergeImages
    {
        public Task<byte[]> Merge(ImageSource backgroundImageSource, ImageSource overlayImageSource, float x, float y, float scaleX, float scaleY, float rotate)
        {
            return Merge(backgroundImageSource, new[]
            {
                new MergeImageInfo { Image = overlayImageSource, X = x, Y = y, ScaleX = scaleX, ScaleY = scaleY, Rotate = rotate }
            });
        }

        public async Task<byte[]> Merge(ImageSource backgroundImageSource, MergeImageInfo[] images)
        {
            Bitmap background = await ImageHelper.GetBitmap(backgroundImageSource);
            Bitmap result = Bitmap.CreateBitmap(background.Width, background.Height, background.GetConfig());
            var canvas = new Canvas(result);
            canvas.DrawBitmap(background, 0, 0, null);
            background.Recycle();

            foreach (var image in images)
            {
                Bitmap overlay = await ImageHelper.GetBitmap(image.Image);
                DrawOverlay(canvas, overlay, image);
                overlay.Recycle();
            }

            using (var stream = new MemoryStream())
            {
                result.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                result.Recycle();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// X and Y are the top-left corner of the scaled overlay before it turns; it turns about its centre.
        /// </summary>
        private void DrawOverlay(Canvas canvas, Bitmap overlay, MergeImageInfo image)
        {
            Matrix matrix = new Matrix();
            matrix.PreScale(image.ScaleX, image.ScaleY);
            matrix.PostRotate(image.Rotate);
            // With a scale-and-rotate matrix, CreateBitmap returns a bitmap sized to the bounding
            // box of the turned overlay, so it can be larger than the scaled overlay; filter true
            // smooths the resampled pixels.
            Bitmap transformed = Bitmap.CreateBitmap(overlay, 0, 0, overlay.Width, overlay.Height, matrix, true);
            matrix.Dispose();

            // The centre comes from the scaled, unturned size. A 200×100 overlay at X=10, Y=20
            // with both scales 0.5 has its centre at (60, 45), and the turned bitmap is placed so
            // that its own centre lands there.
            float centerX = image.X + overlay.Width * image.ScaleX / 2;
            float centerY = image.Y + overlay.Height * image.ScaleY / 2;
            canvas.DrawBitmap(transformed, centerX - transformed.Width / 2f, centerY - transformed.Height / 2f, null);
            transformed.Recycle();
        }
    }
}
