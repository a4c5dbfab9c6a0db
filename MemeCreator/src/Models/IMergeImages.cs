/*
 * Platform service that draws one or more overlay images onto a background and returns the encoded
 * result bytes.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MemeCreator.Models
{
    public interface IMergeImages
    {
        Task<byte[]> Merge(ImageSource backgroundImageSource, ImageSource overlayImageSource, float x, float y, float scaleX, float scaleY, float rotate);
        /// <summary>
        /// Multi-image form: each MergeImageInfo carries its own placement, instead of the single
        /// position, scale and rotation of the overload above.
        /// </summary>
        Task<byte[]> Merge(ImageSource backgroundImageSource, MergeImageInfo[] images);
    }
}
