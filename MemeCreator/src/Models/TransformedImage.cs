/*
 * Result of ITransformImage: the encoded bytes of the resized picture and its size in pixels.
 */
namespace MemeCreator.Models
{
    public class TransformedImage
    {
        public TransformedImage(byte[] source, int width, int height)
        {
            Source = source;
            Width = width;
            Height = height;
        }

        public byte[] Source { get; }

        public int Width { get; }

        public int Height { get; }

        public byte[] ImageBytes => Source;
    }
}
