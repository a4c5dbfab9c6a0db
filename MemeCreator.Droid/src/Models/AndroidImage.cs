/*
 * Android IImage holding a Forms ImageSource plus raw bytes; AsImageSource returns the stored
 * source unchanged.
 */
using MemeCreator.Models;
using Xamarin.Forms;

namespace MemeCreator.Droid.Models
{
    public class AndroidImage : IImage
    {
        // Image.Source property
        public ImageSource ImageSource { get; set; }

        public byte[] ImageBytes { get; set; }

        public ImageSource AsImageSource()
        {
            return ImageSource;
        }
    }
}
