/*
 * Platform service for resizing images, either to an exact size or to fit a rectangle with an
 * optional rotation. It works from byte arrays, streams or Forms image sources.
 */
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MemeCreator.Models
{
    public interface ITransformImage
    {
        Task<TransformedImage> ResizeAsync(ImageSource imageSource, int width, int height);

        TransformedImage Resize(byte[] source, int width, int height);

        Task<TransformedImage> ResizeAsyncOnRect(Stream source, int rectWidth, int rectHeight, float rotate);

        /// <summary>
        /// Rotate defaults to 0, so callers can fit an image source to a rectangle without rotating
        /// it; the stream overload has no default.
        /// </summary>
        Task<TransformedImage> ResizeAsyncOnRect(ImageSource imageSource, int rectWidth, int rectHeight, float rotate = 0);
    }
}
