/*
 * Image abstraction holding raw bytes that can also be turned into a Forms ImageSource.
 */
using Xamarin.Forms;

namespace MemeCreator.Models
{
    public interface IImage
    {
        ImageSource AsImageSource();

        byte[] ImageBytes { get; set; }

    }
}
