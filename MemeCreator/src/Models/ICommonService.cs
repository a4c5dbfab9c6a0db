/*
 * Platform service reporting device orientation as one of three integer codes defined here.
 */
namespace MemeCreator.Models
{
    public static class DeviceOrientationConts
    {
        public const int Unknown = 0;
        public const int Landscape = 1;
        public const int Portrait = 2;
    }

    public interface ICommonService
    {
        /// <summary>
        /// Expected to return one of the DeviceOrientationConts values: 0 for unknown, 1 for
        /// landscape, 2 for portrait.
        /// </summary>
        int GetDeviceOrientation();
    }
}
