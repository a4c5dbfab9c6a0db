// Stand-in for the Android side of FFImageLoading.Forms (FFImageLoading 2.x): CachedImage loads its images itself
// here (stubs/FFImageLoading), so its renderer has nothing to set up.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
