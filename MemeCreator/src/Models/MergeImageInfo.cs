/*
 * Placement of one sticker on the background for IMergeImages: its image, its top-left corner and
 * its scales in the background's pixels, and its rotation in degrees.
 */
using Xamarin.Forms;

namespace MemeCreator.Models
{
    public class MergeImageInfo
    {
        public ImageSource Image { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float ScaleX { get; set; }

        public float ScaleY { get; set; }

        public float Rotate { get; set; }
    }
}
