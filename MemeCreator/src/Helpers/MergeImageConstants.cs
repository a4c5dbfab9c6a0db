/*
 * Shared limits for placing a sticker on a picture before merging.
 */
using Xamarin.Forms;

namespace MemeCreator.Helpers
{
    public static class MergeImageConstants
    {
        /// <summary>
        /// Static fields, not constants, so any code can change them for every later user.
        /// </summary>
        public static Size MergeStickerDisplaySize = new Size(300, 300);
        public static float MergeStickerRealScale = 1;
        public static float MergeStickerMinScale = 0.3f;
        public static float MergeStickerMaxScale = 3.0f;
        public static float MergeStickerMinAngle = -180;
        public static float MergeStickerMaxAngle = 180;
    }
}
