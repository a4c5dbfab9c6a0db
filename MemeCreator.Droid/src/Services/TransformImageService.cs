/*
 * Decodes images from bytes, a stream or an ImageSource, optionally rotates them, and scales them
 * either to an exact size or to the largest size that fits a rectangle while keeping the aspect
 * ratio. Every path ends in ResizeBitmap. It encodes the scaled bitmap as PNG and returns the
 * bytes together with the pixel size, recycling both the scaled bitmap and the source. Bitmaps
 * passed into these helpers belong to them afterwards.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Android.Graphics;
using MemeCreator.Models;
using MemeCreator.Droid.Helpers;

namespace MemeCreator.Droid.Services
{
    class TransformImageService : ITransformImage
    {
        public TransformedImage Resize(byte[] source, int width, int height)
        {
            Bitmap originalImage = BitmapFactory.DecodeByteArray(source, 0, source.Length);
            return ResizeBitmap(originalImage, width, height);
        }

        public async Task<TransformedImage> ResizeAsyncOnRect(Stream source, int rectWidth, int rectHeight, float rotate = 0)
        {
            Bitmap originalImage = await BitmapFactory.DecodeStreamAsync(source);
            // The rotation happens before the fit, so the fit uses the turned size; a 400×300
            // image turned 90 degrees is fitted as 300×400.
            originalImage = RotateImage(originalImage, rotate);
            return ResizeBitmapOnRect(originalImage, rectWidth, rectHeight);
        }

        public async Task<TransformedImage> ResizeAsyncOnRect(ImageSource imageSource, int rectWidth, int rectHeight, float rotate = 0)
        {
            Bitmap originalImage = await ImageHelper.GetBitmap(imageSource);
            originalImage = RotateImage(originalImage, rotate);
            return ResizeBitmapOnRect(originalImage, rectWidth, rectHeight);
        }

        private Bitmap RotateImage(Bitmap originalImage, float rotate)
        {
            Bitmap newImage = originalImage;

            if (rotate != 0)
            {
                Matrix matrix = new Matrix();
                matrix.PreRotate(rotate);
                newImage = Bitmap.CreateBitmap(
                    originalImage, 0, 0,
                    originalImage.Width, originalImage.Height,
                    matrix, false);
                matrix.Dispose();
                // CreateBitmap can return the source instance itself. The original is recycled
                // only when a separate bitmap was made, so the returned one stays usable.
                if (newImage != originalImage)
                {
                    originalImage.Recycle();
                }
            }

            return newImage;
        }

        public async Task<TransformedImage> ResizeAsync(ImageSource imageSource, int width, int height)
        {
            Bitmap originalImage = await ImageHelper.GetBitmap(imageSource);
            return ResizeBitmap(originalImage, width, height);
        }
        
        private TransformedImage ResizeBitmap(Bitmap originalImage, int width, int height)
        {
            // When the size already matches, CreateScaledBitmap can return originalImage itself.
            // Recycling newImage then also recycles the source, which is why the source is
            // recycled only if it is not recycled yet.
            Bitmap newImage = Bitmap.CreateScaledBitmap(originalImage, width, height, false);

            using (var stream = new MemoryStream())
            {
                // PNG is lossless, so the quality argument has no effect here.
                newImage.Compress(Bitmap.CompressFormat.Png, 100, stream);
                // The size is read before Recycle, because a recycled bitmap can no longer be
                // used.
                int newWidth = newImage.Width;
                int newHeight = newImage.Height;
                newImage.Recycle();
                if (!originalImage.IsRecycled)
                {
                    originalImage.Recycle();
                }

                return new TransformedImage(stream.ToArray(), newWidth, newHeight);
            }
        }

        private TransformedImage ResizeBitmapOnRect(Bitmap originalImage, double rectWidth, double rectHeight)
        {
            double width, height;
            // The larger ratio decides which side fills the rectangle. 1000×500 into 400×400 gives
            // ratios 2.5 and 1.25, so the result is 400×200, and 500×1000 gives 200×400. Smaller
            // images are enlarged the same way: 100×50 becomes 400×200. The int casts truncate.
            var coefWidth = originalImage.Width/rectWidth;
            var coefHeight = originalImage.Height / rectHeight;
            if (coefWidth > coefHeight)
            {
                width = rectWidth;
                height = originalImage.Height/coefWidth;
            }
            else
            {
                width = originalImage.Width/coefHeight;
                height = rectHeight;
            }

            return ResizeBitmap(originalImage, (int) width, (int) height);
        }
    }
}
